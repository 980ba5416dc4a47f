// Stand-in for the Google Cloud Messaging binding (Android.Gms.Gcm), which no registry serves.
// A message's type is read from its intent as the messaging service sends it; plain messages carry none.
using Android.Content;

namespace Android.Gms.Gcm
{
	public class GoogleCloudMessaging : Java.Lang.Object
	{
		public const string MessageTypeMessage = "gcm";
		public const string MessageTypeDeleted = "deleted_messages";
		public const string MessageTypeSendError = "send_error";

		static readonly GoogleCloudMessaging _instance = new GoogleCloudMessaging ();

		GoogleCloudMessaging ()
		{
		}

		public static GoogleCloudMessaging GetInstance (Context context)
		{
			return _instance;
		}

		public string GetMessageType (Intent intent)
		{
			var extras = intent.Extras;
			return (extras == null ? null : extras.GetString ("message_type")) ?? MessageTypeMessage;
		}
	}
}
