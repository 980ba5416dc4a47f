using Android.App;
using Android.Content;
using SF.Common.Env;

namespace BRITEVEX.Android
{
	/// <summary>
	/// Opens the app's Google Play page, in the store app or else in the browser.
	/// </summary>
	public class GoogleApplicationMarketplace : IApplicationMarketplace
	{
		private readonly Activity _activity;

		public GoogleApplicationMarketplace(Activity activity)
		{
			_activity = activity;
		}

		public void OpenUpdatePage()
		{
			OpenStorePage();
		}

		public void OpenRatePage()
		{
			OpenStorePage();
		}

		private void OpenStorePage()
		{
			try
			{
				_activity.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("market://details?id=" + _activity.PackageName)));
			}
			catch (ActivityNotFoundException)
			{
				try
				{
					_activity.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + _activity.PackageName)));
				}
				catch (ActivityNotFoundException)
				{
				}
			}
		}
	}
}
