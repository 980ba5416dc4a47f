/*
 * Runs off the main thread on intents forwarded by PlayBroadcastReceiver and sorts them by GCM
 * message type. Send errors and deleted-message notices are only logged. Ordinary messages are
 * rebroadcast with the app's push action, where PushInBackgroundBroadcastReceiver picks them up.
 * Intents without extras are dropped.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Gms.Gcm;
using BRITEVEX.Android.Common.Notifications;

namespace BRITEVEX.Android.Galmeria
{
	[Service(Name="sm.android.galmeria.PlayIntentService")]
	public class PlayIntentService : IntentService
	{
		protected override void OnHandleIntent(Intent intent)
		{
			try
			{
				Bundle extras = intent.Extras;
				GoogleCloudMessaging gcm = GoogleCloudMessaging.GetInstance(this);
				string messageType = gcm.GetMessageType(intent);
			
				if (extras != null)
				{
					if (GoogleCloudMessaging.MessageTypeSendError.Equals(messageType))
					{
						Com.Galmeria.Utils.GalmeriaUtils.Debug("Received: MESSAGE_TYPE_SEND_ERROR" +extras.ToString());
					}

					else if (GoogleCloudMessaging.MessageTypeDeleted.Equals(messageType))
					{
						Com.Galmeria.Utils.GalmeriaUtils.Debug("Received: MESSAGE_TYPE_DELETED"+extras.ToString());
					}

					else if (GoogleCloudMessaging.MessageTypeMessage.Equals(messageType))
					{
						Com.Galmeria.Utils.GalmeriaUtils.Debug("Received: " + extras.ToString());
						this.OnMessage(extras);
					}
				}
			}
			finally
			{
				// In finally so the wake lock taken by StartWakefulService is released on every
				// path, including missing extras and exceptions.
				WakefulBroadcastReceiver.CompleteWakefulIntent(intent);
			}
		}

		void OnMessage(Bundle extras)
		{
			// The action comes from NotificationConstants and must match the check in
			// PushInBackgroundBroadcastReceiver, or the push is ignored there.
			var intent = new Intent(NotificationConstants.GetIntentPushMessage(this.ApplicationContext));
			intent.PutExtras(extras);
			// As an ordered broadcast, receivers run one at a time in priority order, so a
			// higher-priority receiver can act before the priority-1 background receiver.
			this.SendOrderedBroadcast(intent, null);
		}
	}
}
