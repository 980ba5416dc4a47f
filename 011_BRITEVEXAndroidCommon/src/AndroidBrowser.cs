using Android.App;
using Android.Content;
using SF.Common.Env;

namespace BRITEVEX.Android.Common
{
    /// <summary>
    /// Opens a link in the app that views it, the browser for web pages; with no such app
    /// nothing happens.
    /// </summary>
    internal class AndroidBrowser : IBrowser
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
