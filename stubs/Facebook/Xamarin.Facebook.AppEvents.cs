// Stand-in for the Facebook SDK v4 Xamarin binding (Xamarin.Facebook.AppEvents), which no registry
// serves. App events are kept in the logger; nothing leaves this machine.
using System.Collections.Generic;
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
		readonly List<string> _events = new List<string> ();

		AppEventsLogger ()
		{
		}

		/// <summary>
		/// The names of the events logged so far, in order.
		/// </summary>
		public IList<string> Events {
			get {
				lock (_events)
					return _events.ToArray ();
			}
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
			lock (_events)
				_events.Add (eventName);
		}

		public void LogPurchase (BigDecimal purchaseAmount, Currency currency)
		{
			LogEvent ("fb_mobile_purchase");
		}
	}
}
