// Stand-in for the AppsFlyer attribution SDK binding (Com.Appsflyer), which no registry serves.
// The attribution service is not reachable here: the install id is made and kept on the device,
// tracking is sent nowhere, and a registered conversion listener is told that the conversion data
// could not be had.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Com.Appsflyer
{
	public interface IAppsFlyerConversionListener : IJavaObject
	{
		void OnAppOpenAttribution (IDictionary<string, string> paramMap);

		void OnAttributionFailure (string paramString);

		void OnInstallConversionDataLoaded (IDictionary<string, string> paramMap);

		void OnInstallConversionFailure (string paramString);
	}

	public class AppsFlyerLib : BroadcastReceiver
	{
		const string Preferences = "appsflyer-data";
		const string UidKey = "AF_INSTALLATION";

		static IAppsFlyerConversionListener _conversionListener;

		public static string AppUserId { get; set; }

		public static string GetAppsFlyerUID (Context context)
		{
			var preferences = context.GetSharedPreferences (Preferences, FileCreationMode.Private);
			lock (typeof (AppsFlyerLib)) {
				var uid = preferences.GetString (UidKey, null);
				if (uid == null) {
					uid = DateTime.UtcNow.Ticks + "-" + Guid.NewGuid ().ToString ("N");
					preferences.Edit ().PutString (UidKey, uid).Commit ();
				}
				return uid;
			}
		}

		public static void SetAppsFlyerKey (string key)
		{
		}

		public static void SetCollectIMEI (bool collect)
		{
		}

		public static void SetCollectAndroidID (bool collect)
		{
		}

		public static void RegisterConversionListener (Context context, IAppsFlyerConversionListener listener)
		{
			_conversionListener = listener;
		}

		public static void SendTracking (Context context)
		{
			GetAppsFlyerUID (context);
			var listener = _conversionListener;
			if (listener != null)
				listener.OnInstallConversionFailure ("AppsFlyer service unavailable");
		}

		public override void OnReceive (Context context, Intent intent)
		{
		}
	}
}
