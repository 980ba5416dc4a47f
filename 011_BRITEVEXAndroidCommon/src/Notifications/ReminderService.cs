/*
 * Turns an alarm intent into a visible notification. AndroidNotificationProcessor schedules this
 * service with a message bundle and a NOTIFICATION_NUMBER extra. OnHandleIntent rebuilds the
 * message from the extras, stops unless the shared "notifications" preference allows it, then
 * builds a notification with a custom layout. Tapping the notification opens the package's launch
 * activity with the same message extras.
 */
namespace BRITEVEX.Android.Common.Notifications
{
    using global::Android.App;
    using global::Android.Content;
    using global::Android.Content.Res;
    using global::Android.Support.V7.App;
    using global::Android.Util;
    using global::Android.Widget;

    /// <summary>
    /// <para> Service for interacting with notification. </para>
    /// </summary>
    [Service]
    public class ReminderService : IntentService
    {
        /// <summary>
        /// <para> Notification ID. </para>
        /// </summary>
        public const int NOTIFICATION_ID = 1;

        /// <summary>
        /// <para> Initializes a new instance of the ReminderService class. </para>
        /// </summary>
        public ReminderService()
            : base("ReminderService")
        {
        }

        /// <summary>
        /// <para> Called by <see cref="AndroidNotificationProcessor"/> when notification occurs. </para>
        /// </summary>
        /// <param name="intent"> The intent. </param>
        protected override void OnHandleIntent(Intent intent)
        {
            // ToNotificationMessage returns null when the intent has no extras bundle, so such
            // intents are dropped without showing anything.
            var message = intent.Extras.ToNotificationMessage();
            if (message == null)
            {
                return;
            }

            var context = this.ApplicationContext;

            var preferences = context.GetSharedPreferences("notifications", FileCreationMode.Private);
            // AndroidNotificationProcessor writes this flag when the NotificationsEnabled setting
            // has a value or changes. If it was never written, the default of false suppresses
            // every reminder.
            if (!preferences.GetBoolean("enabled", false))
            {
                Log.Debug("Renvatra", "notifications disabled, returning");
                return;
            }

            var intentNot = new Intent();

            // The launch class is resolved at runtime from the package's launch intent, so the tap
            // target follows whichever activity the installed package declares.
            intentNot.SetClassName(context, NotificationConstants.GetNotificationIntentClass(context));
            intentNot.PutExtras(message.ToBundle());

            // The layout and view ids are looked up by name in the app's own resources rather than
            // by compiled constants.
            var contentViews = new RemoteViews(
                context.PackageName,
                context.Resources.GetIdentifier("custom_notification", "layout", context.PackageName));

            contentViews.SetTextViewText(
                context.Resources.GetIdentifier("title", "id", context.PackageName), message.Title);
            contentViews.SetTextViewText(
                context.Resources.GetIdentifier("message", "id", context.PackageName), message.Message);
            var iconResourceName = "icon_white";
            var smallIconDrawableId = context.Resources.GetIdentifier(iconResourceName, "drawable", context.PackageName);

            var notification = new NotificationCompat.Builder(this)
                .SetColor(14766670)
                .SetSmallIcon(smallIconDrawableId)
                .SetContentTitle(message.Title)
                .SetContentText(string.Empty)
                .SetAutoCancel(true)
                .SetStyle(new global::Android.Support.V4.App.NotificationCompat.BigTextStyle().BigText(message.Message))
                .SetContent(contentViews)
                .Build();
            notification.Defaults = NotificationDefaults.Sound | NotificationDefaults.Vibrate;

            // The scheduler sets this extra to i + 1, so the first scheduled message shows no
            // count, while the third shows 3.
            var notificationNumber = intent.GetIntExtra("NOTIFICATION_NUMBER", 1);
            if (notificationNumber > 1)
            {
                notification.Number = notificationNumber;
            }

            // With request code 0 and UpdateCurrent, the same PendingIntent is reused on each
            // call, and its extras are replaced with the latest message.
            var pendingIntent = PendingIntent.GetActivity(context, 0, intentNot, PendingIntentFlags.UpdateCurrent);
            notification.SetLatestEventInfo(context, message.Title, message.Message, pendingIntent);

            var manager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            // The fixed id means each new reminder replaces the one already shown instead of
            // stacking.
            manager.Notify(NOTIFICATION_ID, notification);
        }
    }
}
