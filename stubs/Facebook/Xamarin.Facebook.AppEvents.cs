// Stand-in for the Facebook SDK v4 Xamarin binding (Xamarin.Facebook.AppEvents), which no registry
// serves. App events go nowhere.
using Android.Content;
using Android.OS;
using Java.Math;
using Java.Util;

namespace Xamarin.Facebook.AppEvents
{
	public static class AppEventsConstants
	{
		public const string EventNameAchievedLevel = "fb_mobile_level_achieved";
		public const string EventNameInitiatedCheckout = "fb_mobile_initiated_checkout";
		public const string EventParameterLevel = "fb_level";
		public const string EventParameterContentId = "fb_content_id";
		public const string EventParameterCurrency = "fb_currency";
	}

	public class AppEventsLogger : Java.Lang.Object
	{
		AppEventsLogger ()
		{
		}

		public static void ActivateApp (Context context)
		{
		}

		public static AppEventsLogger NewLogger (Context context)
		{
			return new AppEventsLogger ();
		}

		public void LogEvent (string eventName)
		{
			LogEvent (eventName, null);
		}

		public void LogEvent (string eventName, Bundle parameters)
		{
		}

		public void LogPurchase (BigDecimal purchaseAmount, Currency currency)
		{
			LogEvent ("fb_mobile_purchase");
		}
	}
}
