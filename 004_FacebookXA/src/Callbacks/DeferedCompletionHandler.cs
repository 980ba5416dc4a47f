/*
 * Bridges a deferred app-link fetch to a task: passed as the completion handler, it completes
 * Result with the first data delivered, and later deliveries are ignored.
 */
using System.Threading.Tasks;
using XLog;
using Xamarin.Facebook.AppLinks;

namespace Facebook.XA.Callbacks
{
	public class DeferedCompletionHandler : Java.Lang.Object, AppLinkData.ICompletionHandler
	{
		static readonly Logger Log = LogManager.Default.GetLogger("DeferedCompletionHandler");

		readonly TaskCompletionSource<AppLinkData> _tcs = new TaskCompletionSource<AppLinkData>();

		public void OnDeferredAppLinkDataFetched(AppLinkData appLinkData)
		{
			_tcs.TrySetResult(appLinkData);
		}

		public Task<AppLinkData> Result
		{
			get { return _tcs.Task; }
		}
	}
}
