/*
 * Receives GCM message and registration broadcasts, accepted only from senders holding the c2dm
 * SEND permission. It forwards each intent, redirected to PlayIntentService, through
 * StartWakefulService so the device stays awake until that service releases the wake lock.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;

namespace BRITEVEX.Android.Galmeria
{
	[BroadcastReceiver (Permission="com.google.android.c2dm.permission.SEND", 
	                    Name = "sm.android.galmeria.PlayBroadcastReceiver")]
	[IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE"},
	              Categories = new[] { "@PACKAGE_NAME@" })]
	[IntentFilter(new[] { "com.google.android.c2dm.intent.REGISTRATION" },
	              Categories = new[] { "@PACKAGE_NAME@" })]
	public class PlayBroadcastReceiver : WakefulBroadcastReceiver
	{
		public override void OnReceive(Context context, Intent intent)
		{
			// Explicitly specify that PlayIntentService will handle the intent
			StartWakefulService(context, 
			                    intent.SetClass(context, typeof(PlayIntentService)));

			// Reports an Ok result for the ordered broadcast.
			SetResult(Result.Ok, null, null);
		}
	}
}
