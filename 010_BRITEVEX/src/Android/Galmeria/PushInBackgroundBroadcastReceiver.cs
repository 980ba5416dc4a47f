/*
 * Final step of the Android push path: receives the rebroadcast push and passes its extras, with
 * the application context, to GalmeriaPush.Process.
 */
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.Widget;
using BRITEVEX.Android.Common.Notifications;

namespace BRITEVEX.Android.Galmeria
{
	[BroadcastReceiver(Name = "sm.android.galmeria.PushInBackgroundBroadcastReceiver")]
	[IntentFilter(new[] { "@PACKAGE_NAME@.intent.PUSH_RECEIVED" }, Priority=1)]
	public class PushInBackgroundBroadcastReceiver : BroadcastReceiver
	{
		public override void OnReceive (Context context, Intent intent)
		{
			// Ignore any unexpected intents 
			if(intent.Action != NotificationConstants.GetIntentPushMessage(context) 
			   || intent.Extras == null)
				return;

			GalmeriaPush.Process(context.ApplicationContext, intent.Extras);
		}

		// Calls to this method are compiled out unless DEV_BUILD is defined.
		[Conditional("DEV_BUILD")]
		void ShowAlert(Context context, string message)
		{
			Toast.MakeText(context, message, ToastLength.Short).Show();
		}
	}
}
