using Android.App;
using Android.Content;

namespace BRITEVEX.Android.Common
{
    /// <summary>
    /// Opens a link in the app that views it; without one the link is dropped.
    /// </summary>
    internal class AndroidBrowser : SF.Common.Env.IBrowser
    {
        private readonly Activity _activity;

        public AndroidBrowser(Activity activity)
        {
            _activity = activity;
        }

        public void BrowseUri(string uri)
        {
            try
            {
                _activity.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri)));
            }
            catch (ActivityNotFoundException)
            {
            }
        }
    }
}
