// Stand-in for the Facebook SDK v4 Xamarin binding (Xamarin.Facebook.AppLinks), which no registry
// serves. The app here was not installed from a link, so no deferred app link is ever found.
using Android.Content;
using Android.OS;

namespace Xamarin.Facebook.AppLinks
{
	public class AppLinkData : Java.Lang.Object
	{
		public interface ICompletionHandler
		{
			void OnDeferredAppLinkDataFetched (AppLinkData appLinkData);
		}

		public Bundle ArgumentBundle { get; }

		public static void FetchDeferredAppLinkData (Context context, ICompletionHandler completionHandler)
		{
			completionHandler.OnDeferredAppLinkDataFetched (null);
		}
	}
}
