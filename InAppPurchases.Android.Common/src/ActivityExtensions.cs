using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace InAppPurchases.Android.Common
{
    public static class ActivityExtensions
    {
        /// <summary>
        /// Starts the intent sender's activity for a result and completes with the result that comes
        /// back under requestCode. onStarted runs once the activity was started.
        /// </summary>
        public static async Task<Tuple<Result, Intent>> StartIntentSenderForResultAsync(this IActivity activity, IntentSender intentSender,
            int requestCode, Intent fillInIntent, ActivityFlags flagsMask, ActivityFlags flagsValues, int extraFlags, Action onStarted)
        {
            var result = new TaskCompletionSource<Tuple<Result, Intent>>(TaskCreationOptions.RunContinuationsAsynchronously);
            Action<int, Result, Intent> onResult = (code, resultCode, data) =>
            {
                if (code == requestCode)
                    result.TrySetResult(Tuple.Create(resultCode, data));
            };

            activity.Resulted += onResult;
            try
            {
                activity.Activity.StartIntentSenderForResult(intentSender, requestCode, fillInIntent, flagsMask, flagsValues, extraFlags);
                onStarted?.Invoke();
                return await result.Task;
            }
            finally
            {
                activity.Resulted -= onResult;
            }
        }
    }
}
