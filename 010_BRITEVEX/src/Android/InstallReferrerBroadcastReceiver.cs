/*
 * Handles the Play Store install-referrer broadcast. The intent goes to AppsFlyer and then to AdX,
 * each in its own try/catch so that a failure in one is logged and the other still runs. Finally,
 * the "referrer" extra is handed to InstallReferrerUtil to be stored.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Com.Appsflyer;
using Com.AdX.Tag;

namespace BRITEVEX.Android
{
	/// <summary>
	/// Exported so that another app (the store) can deliver this broadcast; Name fixes the Java
	/// class name that Android sees for the receiver.
	/// </summary>
	[BroadcastReceiver(Exported = true, Name = "sm.android.InstallReferrerBroadcastReceiver")]
	[IntentFilter(new[] { "com.android.vending.INSTALL_REFERRER" })]
	public class InstallReferrerBroadcastReceiver : BroadcastReceiver
	{
        const string TAG = "Vegas Downtown Slots";

        public override void OnReceive(Context context, Intent intent)
        {
            Log.Info(TAG, "Received install referrer broadcast.");

            try
            {
                Log.Info(TAG, "Trying to process install referrer by AppsFlyer.");

                new AppsFlyerLib().OnReceive(context, intent);

                Log.Info(TAG, "Process install referrer by AppsFlyer completed.");
            }
            catch (System.Exception e)
            {
                Log.Error(TAG, "Process install referrer by AppsFlyer failed. --> " + e.ToString());
            }

            try
            {
                Log.Info(TAG, "Trying to process install referrer by AdX.");

                new AdXAppTracker().OnReceive(context, intent);

                Log.Info(TAG, "Process install referrer by AdX completed.");
            }
            catch (System.Exception e)
            {
                Log.Error(TAG, "Process install referrer by AdX failed. --> " + e.ToString());
            }

            // Both checks are needed because a broadcast may arrive with no extras at all. Save
            // parses this value as a query string itself, so only an inner "referrer" parameter is
            // kept.
            if (intent.Extras != null && intent.Extras.ContainsKey("referrer"))
            {
                var attr = intent.Extras.GetString("referrer");
                InstallReferrerUtil.Save(context, attr);
            }
        }
	}
}
