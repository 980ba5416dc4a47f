/*
 * Turns an incoming push bundle into a posted notification. Process drops messages without the
 * SDK's "p" or "apbcd" keys and, for a token-refresh message on an already registered device,
 * calls the SDK's push opt-out. It also stops when the SDK's push flag is off. CreateNotification
 * fills a NotificationDescripton from the bundle, and SendNotification builds the tap intent to
 * the stored activity class. That intent then goes to a custom notification, or falls back to a
 * regular one.
 */
using System;
using Android.Content;
using Android.OS;
using Com.Galmeria.Activities;
using Com.Galmeria.Asyncs;
using Java.Lang;
using Org.Json;
using System.ComponentModel;

namespace BRITEVEX.Android.Galmeria
{
	using Galmeria = Com.Galmeria;

	/// <summary>
	/// Turns an incoming GCM message bundle into a shown notification whose intent carries the
	/// extras AndroidGalmeriaService.HandleIntent reads.
	/// </summary>
	public static class GalmeriaPush
	{
		public static void Process(Context context, Bundle extras)
		{
			// The SDK context is set first because the SharedPreferences calls below go through
			// GalmeriaManager.
			Galmeria.GalmeriaManager.SetmContext(context);

			// Messages with neither "p" nor "apbcd" are treated as not from Galmeria. A null bundle
			// skips this branch and fails later inside the try.
			if (extras != null && !extras.ContainsKey("p") && !extras.ContainsKey("apbcd"))
			{
				Galmeria.Utils.GalmeriaUtils.Warn("GCM Message was not generated from Galmeria");
				// The SDK's own flag for a completed registration, defaulting to false.
				var regOnGalmeriaAlready = Galmeria.GalmeriaManager.SharedPreferences.GetBoolean("REGISTERED_ON_GALMERIA", false);
				// Opts out only when the sender contains "google.com/iid" and the device is
				// already registered; any other non-SDK message is just logged.
				if (extras.ContainsKey("from") &&
					extras.GetString("from").Contains("google.com/iid") && regOnGalmeriaAlready) {
					Galmeria.Utils.GalmeriaUtils.Debug("Message from Google.com/iid, probably refresh Token");
					Galmeria.GalmeriaService.OptOut (Galmeria.GalmeriaService.OptOutValues.Push, true);
				} else {
					Galmeria.Utils.GalmeriaUtils.Debug("Message from Google.com/iid, registration wasn't performed yet,will continue registration at GCM");
				}

				return;
			}

			try
			{
				Galmeria.Utils.GalmeriaUtils.Debug("onHandleMessageIntent Extra Bundle : " + extras);
				// The activity opened on tap comes from "mPushOpenActivity" and falls back to the
				// default activity class stored by the SDK.
				ISharedPreferences prefs = context.GetSharedPreferences("galmeria_pref", FileCreationMode.Private);
				var sdkKey = prefs.GetString("mSetAppSDKKey", null);
				var mPushOpenActivityClassName = prefs.GetString("mSetAppDefaultActivityClass", null);
				var mPushOpenActivity = prefs.GetString("mPushOpenActivity", mPushOpenActivityClassName);

				global::Android.Util.Log.Info("mSetAppSDKKey", sdkKey);

				// Checked after filtering but before anything is built, so a disabled flag posts
				// nothing.
				if (!Galmeria.GalmeriaManager.PushEnabled_V3)
				{
					Galmeria.Utils.GalmeriaUtils.Debug("PushEnabled_V3 = false, returning");
					return;
				}

				// Any exception from building or posting is caught below and logged, so the push
				// is dropped silently.
				var notification = CreateNotification(context, extras);

				SendNotification(context, notification, extras, mPushOpenActivity);
			}
			catch (System.Exception ex)
			{
				Galmeria.Utils.GalmeriaUtils.Error("Galmeria GCM onMessage Exception : " + ex);
				Galmeria.Utils.GalmeriaUtils.Debug(ex.ToString());
			}
		}

		private static NotificationDescripton CreateNotification(Context context, Bundle extras)
		{
			// Sound defaults to on; when the user turns it off, the sound name becomes empty
			// whatever the bundle says.
			var soundEnabled = Galmeria.GalmeriaManager.GetSharedPreferences(context).GetBoolean("soundEnabled", true);
			var notification = new NotificationDescripton
			{
				Alert = extras.GetString("alert"),
				Sound = soundEnabled ? extras.GetString("sound") : string.Empty
			};

			if (extras.ContainsKey("apbcd"))
			{
				// push with msg id
				var sid = extras.GetString("apbcd");
				// IsRichMessage is set only when "apbcd" parses as a long, but HasMessage is set
				// either way.
				if (long.TryParse(sid, out notification.MessageId))
				{
					notification.IsRichMessage = true;
					Galmeria.Utils.GalmeriaUtils.Log("MessageID:" + sid + " isRichMsg=" + notification.IsRichMessage);
				}
				else
				{
					Galmeria.Utils.GalmeriaUtils.Error("onHandleMessageIntent error: cannot parse message id=" + sid);
				}

				notification.HasMessage = true;
			}
			else if (extras.ContainsKey("p"))
			{
				var p = extras.GetString("p");
				// The raw "p" value is stored in the SDK configuration before parsing, so it is
				// kept even when it is not a number.
				Galmeria.GalmeriaManager.SetConfiguration("p_from_killed", (Java.Lang.Object)p);
				if (!long.TryParse(p, out notification.MessageId))
				{
					Galmeria.Utils.GalmeriaUtils.Error("onHandleMessageIntent error: cannot parse message p= " + p);
				}
			}

			// MessageId is 0 when no id key exists or parsing failed, since TryParse writes 0 on
			// failure; e.g. "apbcd" = "x1" gives 0, then a random non-negative int.
			if (notification.MessageId == 0)
				notification.MessageId = new Random().Next();

			if (extras.ContainsKey("push_description"))
			{
				notification.Description = extras.GetString("push_description");
				notification.Description = Galmeria.Utils.GalmeriaUtils.CheckForDynamicText(notification.Description);
			}

			if (extras.ContainsKey("collapse_key") && extras.GetString("collapse_key").Equals("do_not_collapse", System.StringComparison.OrdinalIgnoreCase))
			{
				Galmeria.Utils.GalmeriaUtils.Warn("field collapse_key does not contain messageId, SDK will extract it from payload  -p/apbcd- field");
			}

			// The title is always the app name, never a value from the bundle.
			notification.Title = Galmeria.GalmeriaManager.AppName;
			Galmeria.Utils.GalmeriaUtils.Debug("title :" + notification.Title);

			return notification;
		}

		/// <summary>
		/// Builds {"Subject":{"text":title,"size":20},"Desc":{"text":text},"noLines":2} and returns
		/// it as a string.
		/// </summary>
		private static string CreateJsonMessage(string title, string text)
		{
			var message = new JSONObject();

			var subject = new JSONObject();
			subject.Put("text", title);
			subject.Put("size", 20);

			var description = new JSONObject();
			description.Put("text", text);

			message.Put("Subject", subject);
			message.Put("Desc", description);
			message.Put("noLines", 2);

			return message.ToString();
		}

		private static void SendNotification(Context context, NotificationDescripton notification, Bundle extras, string mPushOpenActivityClass)
		{
			var notificationIntent = new Intent();

			var pushNotificationClass = mPushOpenActivityClass;

			// The non-short-circuit & on two bools gives the same result as &&; "fromCustomInbox"
			// is added only for rich messages with the inbox preference on.
			var isEnabled = Galmeria.GalmeriaManager.GetSharedPreferences(context).GetBoolean("inboxEnabled", false);
			var customInboxEnabled = Galmeria.GalmeriaService.IsCustomInboxEnabled;

			if (notification.IsRichMessage & isEnabled)
				notificationIntent.PutExtra("fromCustomInbox", customInboxEnabled);

			notificationIntent.SetClassName(context, pushNotificationClass);

			notificationIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop | ActivityFlags.SingleTop);

			// Bundle extras are copied first, so the "messageId" and "hasMessage" values written
			// next override any keys with the same names.
			notificationIntent.PutExtras(extras);
			notificationIntent.PutExtra("NOTIFICATION_TYPE", "REMOTE");
			notificationIntent.PutExtra("messageId", notification.MessageId);
			notificationIntent.PutExtra("hasMessage", notification.HasMessage);

			Galmeria.Utils.GalmeriaUtils.Log("GCM: got new message:" + notification.MessageId + ", message=" + notification.Alert);

			Galmeria.Utils.GalmeriaUtils.Log("GCM: notification class name:" + pushNotificationClass);
			Galmeria.Utils.GalmeriaUtils.Log("GCM: has message ? value = " + notification.HasMessage);

			// A bundle that already carries "apx_rp" is posted as a custom notification with an
			// empty typeface argument.
			bool isCutomNotification = extras.ContainsKey("apx_rp");

			if (isCutomNotification)
			{
				NotificationBuilder.SendCustomNotification(notification.MessageId, notification.Title, notification.Description, notification.Alert, notification.Sound, notificationIntent, string.Empty);
			}
			else
			{
				// From JellyBean on, an "apx_rp" layout is built from the app name and
				// description; Lollipop and later pass "_white". Any exception falls back to a
				// regular notification.
				if (global::Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
				{
					Galmeria.Utils.GalmeriaUtils.Debug("Android Version JELLY_BEAN or Above , but below Lollipop");
					try
					{
						notificationIntent.PutExtra("apx_rp", CreateJsonMessage(Galmeria.GalmeriaManager.AppName, notification.Description));

						var typeface = global::Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop ? "_white" : string.Empty;
						NotificationBuilder.SendCustomNotification(notification.MessageId, notification.Title, notification.Description, notification.Alert, notification.Sound, notificationIntent, typeface);
					}
					catch (System.Exception ex)
					{
						Galmeria.Utils.GalmeriaUtils.Error("Error building CustomNotification, Publishing regular Notification " + ex);
						NotificationBuilder.SendNotification(context, notification.MessageId, notification.Title, notification.Description, notification.Alert, notification.Sound, notificationIntent);
					}
				}
				else
				{
					Galmeria.Utils.GalmeriaUtils.Debug("Android Version Lower than JELLY_BEAN or Lollipop and above");
					NotificationBuilder.SendNotification(context, notification.MessageId, notification.Title, notification.Description, notification.Alert, notification.Sound, notificationIntent);
				}
			}


		}

		/// <summary>
		/// A mutable holder; MessageId is a field so long.TryParse can write into it as an out
		/// argument.
		/// </summary>
		public class NotificationDescripton
		{
			public string Alert;
			public string Sound;

			public long MessageId;
			public bool HasMessage;
			public bool IsRichMessage;

			public string Title;
			public string Description;
		}
	}
}
