namespace BRITEVEX.Android.Common.Notifications
{
    using System;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.OS;
    using global::Android.Util;
    using BRITEVEX.Shared.Notifications;
    using BRITEVEX.Shared.Settings;

    /// <summary>
    /// <para> Android OS notification processing class. </para>
    /// </summary>
    public class AndroidNotificationProcessor : INotificationProcessor
    {
        /// <summary>
        /// <para> Instance of <see cref="XLog"/>. </para>
        /// </summary>
        protected static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("AndroidNotificationProcessor");

        /// <summary>
        /// Fixed pool of eight request codes. ScheduleNotifications assigns them by position and
        /// CancelNotifications cancels exactly these, so both methods depend on this one list.
        /// </summary>
        private static readonly int[] LocalNotificationIds =
        {
            2838, 2839, 2840, 2841, 2842, 2843, 2844, 2845
        };

        /// <summary>
        /// <para> Local <see cref="Context"/> instance. </para>
        /// </summary>
        private readonly Context _context;

        /// <summary>
        /// <para> The game settings instance. </para>
        /// </summary>
        private readonly AppSettings _appSettings;

        /// <summary>
        /// <para> An alarm Manager. </para>
        /// </summary>
        private readonly AlarmManager _alarmManager;

        /// <summary>
        /// <para> Initializes a new instance of the AndroidNotificationProcessor class. </para>
        /// </summary>
        /// <param name="context"> Local <see cref="Context"/> instance. </param>
        /// <param name="appSettings"> The game settings instance. </param>
        public AndroidNotificationProcessor(
            Context context,
            AppSettings appSettings)
        {
            _context = context;
            _appSettings = appSettings;
            _alarmManager = (AlarmManager)_context.GetSystemService(Context.AlarmService);
            // A stored setting is applied immediately. When the setting has no value, the
            // preference stays untouched until ValueChanged fires, and ReminderService treats a
            // missing preference as disabled.
            if (_appSettings.NotificationsEnabled.HasValue)
            {
                ConfigureLocalNotifications(_appSettings.NotificationsEnabled.Value);
            }

            // This subscription ties the processor to the settings object until Dispose removes
            // it.
            _appSettings.NotificationsEnabled.ValueChanged += OnNotificationsEnabledChanged;
        }

        /// <summary>
        /// <para> Schedule local notification.
        /// If notification scheduled in the past it would be triggered immediately. </para>
        /// </summary>
        /// <param name="scheduledNotifications"> Local notification messages. </param>
        public void ScheduleNotifications(ScheduledNotification[] scheduledNotifications)
        {
            // One calendar captured at "now" serves as the base for every notification in the
            // loop.
            var calendar = Java.Util.Calendar.Instance;
            // Only the first min(n, 8) notifications are scheduled. With 10 passed in, the last 2
            // are ignored.
            for (var i = 0; i < Math.Min(scheduledNotifications.Length, LocalNotificationIds.Length); i++)
            {
                var message = scheduledNotifications[i].Message;
                // Mutates the caller's message so the id travels in the bundle and equals the
                // PendingIntent request code.
                message.Id = LocalNotificationIds[i];
                // Uses local time. A time in the past gives a negative span, so the alarm lands in
                // the past and fires at once.
                var timespan = scheduledNotifications[i].Time - DateTime.Now;

                // The value is in milliseconds despite the name. An exactly zero span becomes
                // 10000 ms, i.e. 10 seconds. Spans beyond int.MaxValue ms, about 24.8 days, do not
                // fit the cast.
                var minutesToAdd = (int)(Math.Abs(timespan.TotalMilliseconds) < double.Epsilon
                    ? 10000d
                    : timespan.TotalMilliseconds);

                calendar.Add(Java.Util.CalendarField.Millisecond, minutesToAdd);

                var serviceIntent = new Intent(_context, typeof(ReminderService));
                serviceIntent.PutExtras(message.ToBundle());
                // One-based position in the batch. ReminderService shows it as the notification
                // count only when it is above 1.
                serviceIntent.PutExtra("NOTIFICATION_NUMBER", i + 1);

                // CancelCurrent with the message id replaces any earlier alarm that used the same
                // code, so rescheduling overwrites instead of stacking.
                var pendingIntent = PendingIntent.GetService(_context, message.Id, serviceIntent, PendingIntentFlags.CancelCurrent);

                try
                {
                    // Rtc uses wall-clock time and does not wake the device. A failure is logged
                    // and the remaining notifications are still scheduled.
                    _alarmManager.Set(AlarmType.Rtc, calendar.TimeInMillis, pendingIntent);
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to set alarm for notification", ex);
                }

                // Removes this offset so the next iteration again starts from the base time.
                calendar.Add(Java.Util.CalendarField.Millisecond, -minutesToAdd);
            }
        }

        /// <summary>
        /// <para> Cancels all scheduled notifications. </para>
        /// </summary>
        public void CancelNotifications()
        {
            var notificationManager = (NotificationManager)_context.GetSystemService(Context.NotificationService);
            // Clears every notification the app is showing, not only the ones scheduled here.
            notificationManager.CancelAll();

            foreach (var ids in LocalNotificationIds)
            {
                var serviceIntent = new Intent(_context, typeof(ReminderService));
                // An Intent with the same component and request code matches the scheduled one,
                // since extras are ignored in matching. That is why an intent without the message
                // is enough to cancel it.
                var pendingIntent = PendingIntent.GetService(
                    _context, ids, serviceIntent, PendingIntentFlags.CancelCurrent);

                try
                {
                    _alarmManager.Cancel(pendingIntent);
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to cancel alarm for notification", ex);
                }
            }
        }

        /// <summary>
        /// <para> Schedule notification. </para>
        /// </summary>
        /// <param name="message"> Message to schedule. </param>
        /// <param name="time"> Time to schedule the notification at. </param>
        /// <param name="notificationId"> The notification id. </param>
        private void ScheduleNotification(
            LocalNotificationMessage message,
            TimeSpan time,
            int notificationId)
        {
        }

        /// <summary>
        /// <para> Cancels currently scheduled notifications. </para>
        /// </summary>
        public void CancelNotification()
        {
        }

        /// <summary>
        /// <para> Releases resources. </para>
        /// </summary>
        public void Dispose()
        {
            // Without this, the settings object keeps calling into a disposed processor.
            _appSettings.NotificationsEnabled.ValueChanged -= OnNotificationsEnabledChanged;
        }

        /// <summary>
        /// <para> Notifications enabled setting changed event listener. </para>
        /// </summary>
        /// <param name="enabled"> New value of notification enabled setting. </param>
        private void OnNotificationsEnabledChanged(bool enabled)
        {
            ConfigureLocalNotifications(enabled);
        }

        /// <summary>
        /// <para> Configures local notifications based on the given setting. </para>
        /// </summary>
        /// <param name="enabled"> The notifications enabled setting value. </param>
        private void ConfigureLocalNotifications(bool enabled)
        {
            // Stored under "enabled" in the "notifications" preferences, which ReminderService
            // reads before showing anything. Apply writes to disk asynchronously.
            var preferences = _context.ApplicationContext.GetSharedPreferences("notifications", FileCreationMode.Private);
            var preferencesEditor = preferences.Edit();
            preferencesEditor.PutBoolean("enabled", enabled);
            preferencesEditor.Apply();
        }
    }
}
