/*
 * Builds a local notification from push data and posts it, in one of two forms. SendNotification
 * uses the standard title and text layout. SendCustomNotification fills the app's RemoteViews
 * layout. Both read the shared GalmeriaManager context and flags for the click intent, sound and
 * vibration. Both then hand off to fireNotification, which posts right away in unlimited mode and
 * otherwise keeps only the newest ids in NotificationPriorityQueue.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Widget;
using Com.Galmeria;
using Com.Galmeria.Push.Notificationqueue;
using Com.Galmeria.Utils;
using Java.Lang;
using Java.Util;
using NotificationCompat = Android.Support.V4.App.NotificationCompat;

namespace BRITEVEX.Android.Galmeria
{
	/// <summary>
	/// Builds and posts a local notification for a received push, honouring the sound, vibration
	/// and display-limit settings held by GalmeriaManager.
	/// </summary>
	public class NotificationBuilder
	{	
		public static void SendNotification (Context ctx, long id, string title, string tickerText, string description, string soundResource, Intent intent)
		{
			// The extras are read only for the debug log below.
			Bundle message = intent.Extras;
			
			GalmeriaUtils.Debug ("SendNotification : id=" + id);
			GalmeriaUtils.Debug ("SendNotification : title=" + title);
			GalmeriaUtils.Debug ("SendNotification : tickerText=" + tickerText);
			GalmeriaUtils.Debug ("SendNotification : description=" + description);
			GalmeriaUtils.Debug ("SendNotification : extras=" + message);
			
			long when = JavaSystem.CurrentTimeMillis ();


			string ticker = tickerText;
			// Only the ticker fallback uses the processed text; the content text below is set from
			// the raw description.
			var content = GalmeriaUtils.CheckForDynamicText(description);
			if (ticker == null) 
            {
				ticker = content;
			}
				
			var appContext = GalmeriaManager.GetmContext ();
			// A unique action per post (the current time in ms) makes each intent distinct, so
			// UpdateCurrent doesn't overwrite the extras of a PendingIntent built for an earlier
			// notification.
			intent.SetAction (Java.Lang.Long.ToString (when));
			intent.PutExtra("OPENED_FROM_NOTIFICATION", true);
			// The long id is cast to int for both the request code and the notification id, so ids
			// that differ only above the low 32 bits collide.
			PendingIntent activity = PendingIntent.GetActivity (appContext, (int)id, intent, PendingIntentFlags.UpdateCurrent);
			
			global::Android.Net.Uri uri = null;
			// A sound is used only when sound is enabled and a name is given. An empty name still
			// gets through this null check.
			if(GalmeriaManager.SoundEnabled && soundResource != null)
			{
				soundResource = soundResource.ToLowerInvariant();
				if (soundResource.Contains("."))
				{
					soundResource = soundResource.Substring(0, soundResource.LastIndexOf('.')).ToLowerInvariant();
				}
				uri = global::Android.Net.Uri.Parse(string.Format("android.resource://{0}/raw/{1}", appContext.PackageName, soundResource));
			}

			var largeIconResource = "icon_white";
			var builder = new NotificationCompat.Builder (appContext).SetWhen(when).SetSmallIcon(appContext.Resources.GetIdentifier(largeIconResource, "drawable", appContext.PackageName)).SetContentTitle (title).SetContentText (description).SetTicker (ticker).SetAutoCancel (true).SetContentIntent (activity);
			var largeBitmap = BitmapFactory.DecodeResource (appContext.Resources, appContext.Resources.GetIdentifier ("icon_red", "drawable", appContext.PackageName));
			builder.SetLargeIcon (largeBitmap);
			if(uri != null) 
            {
				builder.SetSound(uri);
			} 

			var service = (NotificationManager)ctx.GetSystemService(Context.NotificationService);

			var notification = builder.Build();
			if(GalmeriaManager.VibrateEnabled)
			{
				// Vibration is OR'd into the defaults after Build, so it is added alongside any
				// sound set on the builder.
				notification.Defaults |= NotificationDefaults.Vibrate;
			}
			fireNotification (id, service, notification);
		}
	
		/// <summary>
		/// Shows the push in the app's own layout; the typeface suffix ("" or "_white") picks the
		/// layout and its views.
		/// </summary>
		public static void SendCustomNotification (long id, string title, string description, string tickerText, string soundResource, Intent intent, string typeface)
		{
			var appContext = GalmeriaManager.GetmContext ();
			var resources = appContext.Resources;
			var packageName = appContext.PackageName;
			long when = JavaSystem.CurrentTimeMillis ();

			intent.SetAction (Java.Lang.Long.ToString (when));
			intent.PutExtra("OPENED_FROM_NOTIFICATION", true);
			PendingIntent activity = PendingIntent.GetActivity (appContext, (int)id, intent, PendingIntentFlags.UpdateCurrent);

			// The typeface suffix picks the resource names. For example, "_white" selects layout
			// galmeria_default_custom_push_white and views such as
			// galmeria_default_push_subject_white.
			var views = new RemoteViews (packageName, resources.GetIdentifier ("galmeria_default_custom_push" + typeface, "layout", packageName));
			views.SetTextViewText (resources.GetIdentifier ("galmeria_default_push_subject" + typeface, "id", packageName), title);
			views.SetTextViewText (resources.GetIdentifier ("galmeria_default_push_message" + typeface, "id", packageName), GalmeriaUtils.CheckForDynamicText (description));
			// The time shown is the device's local time when the notification is built, in short
			// format.
			views.SetTextViewText (resources.GetIdentifier ("galmeria_default_push_hour" + typeface, "id", packageName), DateTime.Now.ToShortTimeString ());

			// When no ticker is given, the title is used as the ticker.
			var builder = new NotificationCompat.Builder (appContext).SetWhen (when).SetSmallIcon (resources.GetIdentifier ("icon_white", "drawable", packageName)).SetContent (views).SetTicker (tickerText ?? title).SetAutoCancel (true).SetContentIntent (activity);
			if (GalmeriaManager.SoundEnabled && !string.IsNullOrEmpty (soundResource))
			{
				soundResource = soundResource.ToLowerInvariant ();
				if (soundResource.Contains ("."))
				{
					// No second lowercase is needed here because the whole name was already
					// lowercased above.
					soundResource = soundResource.Substring (0, soundResource.LastIndexOf ('.'));
				}
				builder.SetSound (global::Android.Net.Uri.Parse (string.Format ("android.resource://{0}/raw/{1}", packageName, soundResource)));
			}

			var notification = builder.Build ();
			if (GalmeriaManager.VibrateEnabled)
			{
				notification.Defaults |= NotificationDefaults.Vibrate;
			}
			fireNotification (id, (NotificationManager)appContext.GetSystemService (Context.NotificationService), notification);
		}
	
		/// <summary>
		/// Enforces the display limit. A limit of -1 posts without tracking. Otherwise each posted
		/// id goes into the shared queue, and when the queue is full an entry is removed from the
		/// bottom first. With a full queue of one, a new id is posted only if it is greater than
		/// the one held. For example, if 42 is held, 40 is ignored and 50 replaces it.
		/// </summary>
		static void fireNotification(long id, NotificationManager notificationmanager, Notification ntf)
		{
			Long numOfNotifications = GalmeriaManager.NumOfPushNotificationsToDisplay;
			
			GalmeriaUtils.Log ("About to fire notification " + id + " to the Notification Manager");
			
			// The limit is compared through its string form, so only an exact value of -1 selects
			// unlimited mode.
			if (numOfNotifications.ToString ().Equals ("-1", StringComparison.InvariantCultureIgnoreCase)) {
				notificationmanager.Notify ((int)id, ntf);
				GalmeriaUtils.Log ("Finished firing notification " + id + " to the Notification Manager , no limit mode");
			} else {
				NotificationPriorityQueue Notificationqueue = NotificationPriorityQueue.Instance;
				
				if (!Notificationqueue.IsNotificationQueueFull) {
					
					Notificationqueue.AddNotificationToQueue (Java.Lang.Long.ValueOf (id));
					notificationmanager.Notify ((int)id, ntf);
				} else if (Notificationqueue.NotificationQueue.Size () == 1) {
					
					if (((Long)Notificationqueue.NotificationQueue.Peek ()).LongValue () < id) 
                    {
						Notificationqueue.RemoveBottomOfQueue (notificationmanager);
						Notificationqueue.AddNotificationToQueue (Java.Lang.Long.ValueOf (id));
						notificationmanager.Notify ((int)id, ntf);
					} 
                    else 
                    {
						GalmeriaUtils.Debug ("Incoming MsgID (" + id + ") is older then top of the Queue, ignoring");
					}
				} 
                else 
                {
					// With more than one entry in a full queue, the incoming id always displaces
					// the bottom entry, whatever its value.
					Notificationqueue.RemoveBottomOfQueue (notificationmanager);
					Notificationqueue.AddNotificationToQueue (Java.Lang.Long.ValueOf (id));
					notificationmanager.Notify ((int)id, ntf);
				}
				
				GalmeriaUtils.Log ("Finished firing notification " + id + " to the Notification Manager under last X msgs");
			}
		}
		
		/// <summary>
		/// Downloads and decodes an image synchronously by blocking on .Result. Any failure,
		/// whether network or decode, is logged and yields null.
		/// </summary>
		private static Bitmap GetBitmap(string url)
		{
			Bitmap bitmap = null;
			try 
            {
				using (var httpClient = new System.Net.Http.HttpClient()){
					using (var stream = httpClient.GetStreamAsync(url).Result){
						bitmap = BitmapFactory.DecodeStream (stream);
					}
				}
			} 
            catch (System.Exception ex) 
            {
				Log.Error("Renvatra", ex.ToString());
			}
			return bitmap;
		}
	}
}
