using System;
using Android.App;
using Android.Content;

namespace InAppPurchases.Android.Common
{
    /// <summary>
    /// The app's activity, with the activity results it receives.
    /// </summary>
    public interface IActivity
    {
        Activity Activity { get; }

        event Action<int, Result, Intent> Resulted;
    }
}
