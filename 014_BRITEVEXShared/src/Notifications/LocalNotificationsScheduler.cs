/*
 * Keeps a queue of bonus reminders and hands them to the notification processor when the app
 * pauses or closes, and cancels them when it resumes. ScheduleBonusNotification rebuilds the queue
 * from a bonus model, taking texts and delays from dynamic config where present and from the
 * Message constants otherwise. On pause or close, ScheduleNotification cancels pending
 * notifications, drops queued items whose time has passed, appends config-driven return-to-game
 * reminders, schedules the lot, and puts the still-future bonus items back in the queue. The three
 * event subscriptions made in the constructor are released in Dispose.
 */
using System;
using BRITEVEX.Shared.API.Bonus;
using System.Collections.Generic;
using DynamicConfig;
using Communicator.Core;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using XLog;

namespace BRITEVEX.Shared.Notifications
{
    public class LocalNotificationsScheduler : IDisposable
    {
        protected static readonly Logger Log = LogManager.Default.GetLogger("LocalNotificationsScheduler");

        readonly AppSettings _appSettings;
        readonly INotificationProcessor _notificationProcessor;
        readonly Queue<ScheduledNotification> _notifications = new Queue<ScheduledNotification>();
        readonly IDynamicConfig _dynamicConfig;

		/// <summary>
		/// Subscription handles kept only so that Dispose can release them.
		/// </summary>
		readonly IDisposable _appPausedDisposable;
		readonly IDisposable _appResumedDisposable;
		readonly IDisposable _appClosingDisposable;

		public LocalNotificationsScheduler(IDynamicConfig dynamicConfig, AppSettings appSettings, INotificationProcessor notificationProcessor,
			RootEventAggregator eventAggregator)
		{
			_appSettings = appSettings;
			_notificationProcessor = notificationProcessor;
			_dynamicConfig = dynamicConfig;
			_notifications = new Queue<ScheduledNotification>();

			// Pause and close both schedule, while resume cancels, so reminders scheduled when the
			// app leaves the foreground are withdrawn once the player returns.
			_appPausedDisposable = eventAggregator.AppPaused.WeakSubscribe(this, (o, v) => o.ScheduleNotification());
			_appResumedDisposable = eventAggregator.AppResumed.WeakSubscribe(this, (o, v) => o.OnAppResumed());
			_appClosingDisposable = eventAggregator.AppClosing.WeakSubscribe(this, (o, v) => o.ScheduleNotification());
		}

		#region IDisposable

        public void Dispose()
        {
	        _appPausedDisposable.Dispose();
			_appResumedDisposable.Dispose();
			_appClosingDisposable.Dispose();
        }
        
        #endregion IDisposable

        /// <summary>
        /// Builds return-to-game reminders from config, only when local_notifications:enabled is
        /// present and true and both lists can be read. Each messages[i] is paired with an hours[i]
        /// offset from the current time. Example: three messages and hours "4" and "24" give two
        /// notifications, one at now+4h and one at now+24h. It uses the config passed in rather
        /// than the field.
        /// </summary>
        List<ScheduledNotification> ScheduleLocalNotifications(IDynamicConfig dynamicConfig)
        {
            var result = new List<ScheduledNotification>();
            bool enabled;
            if (dynamicConfig.TryGet("local_notifications:enabled", out enabled) && enabled)
            {
                List<object> messages;
                List<object> hours;
                if (!dynamicConfig.TryGet("local_notifications:messages", out messages) ||
                    !dynamicConfig.TryGet("local_notifications:show_after_hours", out hours))
                    return result;

                // This is the number of pairs: the length of the shorter list. Any extra messages
                // or hours are ignored.
                var average = Math.Min(messages.Count, hours.Count);

                var now = DateTime.Now;
                for (int i = 0; i < average; i++)
                {
                    // Each hour value goes through ToString and double.Parse, so fractional hours
                    // such as 0.5 work. A value that does not parse throws out of this method.
                    result.Add(CreateNotification(messages[i].ToString(), now.AddHours(double.Parse(hours[i].ToString())),
                                                  LocalMessageTypes.ReturnToGame));
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces any queued bonus reminders and cancels those already scheduled, then queues new
        /// ones for this bonus. The new ones reach the processor only at the next pause or close.
        /// </summary>
        public void ScheduleBonusNotification(BonusModel bonusModel, LoginMode loginMode, string firstName)
        {
            _notifications.Clear();
            _notificationProcessor.CancelNotifications();
            
            // A Lotto bonus gets two reminders: one when it becomes ready, and a last-chance one a
            // day before it expires.
            if (bonusModel.BonusType == BonusType.LottoBonus)
            {
                var heyUserMessage = CreateHeyUserMessage(loginMode, firstName);
                var message = heyUserMessage + " Don't miss your chance to play the Lotto Bonus game today! Click here to play now!";
                _notifications.Enqueue(CreateNotification(message, bonusModel.ReadyTime, 
                                                          LocalMessageTypes.PlayLottoBonus));

                message = heyUserMessage + " Last chance to play the Lotto Bonus game today! It expires in 24 hours!";
                // AddDays(-1) places it 24 hours before expiry, which matches the text.
                _notifications.Enqueue(CreateNotification(message, bonusModel.LottoExpireTime.AddDays(-1), 
                                                          LocalMessageTypes.LastChancePlayLottoBonus));
            }
            else
            {
                // MegaBonus keeps the Bonanza default unless config overrides it. SpecialBonus has
                // its own default, which config can also override. Any other type keeps the
                // Bonanza text.
                string dynamicMessage;
                var message = "Your Bonanza Bonus is waiting for you with a whole lot of Spins and Wins! Claim Now!";
                if (bonusModel.BonusType == BonusType.MegaBonus)
                {
                    if (_dynamicConfig.TryGet("special_bonus:bonanza_bonus_waiting", out dynamicMessage))
                        message = dynamicMessage;
                }
                else if (bonusModel.BonusType == BonusType.SpecialBonus)
                {
                    message = "It's time to Collect your Bonus! Spin and don't let it go to waste!";
                    if (_dynamicConfig.TryGet("special_bonus:special_bonus_waiting", out dynamicMessage))
                        message = dynamicMessage;
                }
                _notifications.Enqueue(CreateNotification(message, bonusModel.ReadyTime, LocalMessageTypes.CollectSpecialBonusNow));

                // Follow-ups are measured from the bonus ready time, not from the current time. By
                // default they fire 8, 24 and 72 hours after it, and config keys can override each
                // text and delay.
                var now = bonusModel.ReadyTime;
                _notifications.Enqueue(CreateSpecialBonusNotification(_dynamicConfig,
                                                                       "special_bonus:special_bonus_waiting_8hours",
                                                                       Message.SpecialBonusWaiting8Hours, now,
                                                                       "special_bonus:special_bonus_waiting_8hours_time",
                                                                       Message.SpecialBonusWaiting8HoursTime));
                _notifications.Enqueue(CreateSpecialBonusNotification(_dynamicConfig,
                                                                       "special_bonus:special_bonus_waiting_24hours",
                                                                       Message.SpecialBonusWaiting24Hours, now,
                                                                       "special_bonus:special_bonus_waiting_24hours_time",
                                                                       Message.SpecialBonusWaiting24HoursTime));
                _notifications.Enqueue(CreateSpecialBonusNotification(_dynamicConfig,
                                                                       "special_bonus:special_bonus_waiting_72hours",
                                                                       Message.SpecialBonusWaiting72Hours, now,
                                                                       "special_bonus:special_bonus_waiting_72hours_time",
                                                                       Message.SpecialBonusWaiting72HoursTime));

                // On Lotto day 3, a last-chance reminder is set for 20:00 UTC tomorrow, moved
                // earlier to LottoReadyTime if that comes first. Example: today's UTC date D gives
                // D+1 20:00, but if LottoReadyTime is D+1 10:00, then 10:00 is used.
                if (bonusModel.LottoConsecutiveDay == 3)
                {
                    var tomorrow = DateTime.UtcNow.Date.AddDays(1);
                    var readyTime = tomorrow.AddHours(20);
                    if (readyTime > bonusModel.LottoReadyTime) // if it goes to the next day we should not trigger it
                        readyTime = bonusModel.LottoReadyTime;

                    message = CreateHeyUserMessage(loginMode, firstName) + " Last chance to play the Lotto Bonus game today! It expires in 24 hours!";
                    _notifications.Enqueue(CreateNotification(message, readyTime, LocalMessageTypes.LastChancePlayLottoBonus));
                }
            }
        }

        /// <summary>
        /// Adds the first name only for social logins. Example: Social with "Ann" gives "Hey Ann!",
        /// any other mode gives "Hey!", and Social with a null name gives "Hey !".
        /// </summary>
        static string CreateHeyUserMessage(LoginMode loginMode, string firstName)
        {
            return string.Format("Hey{0}!", loginMode == LoginMode.Social ? (" " + firstName) : string.Empty);
        }

        /// <summary>
        /// Every notification built here gets the same fixed title.
        /// </summary>
        ScheduledNotification CreateNotification(string message, DateTime time, LocalMessageTypes messageType)
        {
            return new ScheduledNotification(new LocalNotificationMessage("Vegas Downtown Slots", message, messageType),
                                             time);
        }

        /// <summary>
        /// The text comes from messageKey, or defaultValue if that key is absent. The hour count
        /// comes from timeKey, or defaultHours if absent. The fire time is fromDate plus those
        /// hours. Example: with timeKey missing, defaultHours 24 and fromDate today at 12:00, it
        /// fires tomorrow at 12:00. The type is always CollectSpecialBonusNow.
        /// </summary>
        ScheduledNotification CreateSpecialBonusNotification(IDynamicConfig dynamicConfig, string messageKey, 
                                                             string defaultValue, DateTime fromDate,
                                                             string timeKey, int defaultHours)
        {
            string message;
            string messageDynamic;
            if(dynamicConfig.TryGet(messageKey, out messageDynamic))
                message = messageDynamic;
            else
                message = defaultValue;

            int hours;
            int hoursDynamic;
            if (dynamicConfig.TryGet(timeKey, out hoursDynamic))
                hours = hoursDynamic;
            else
                hours = defaultHours;

            return CreateNotification(message, fromDate.AddHours(hours), LocalMessageTypes.CollectSpecialBonusNow);
        }

        void OnAppResumed()
        {
            _notificationProcessor.CancelNotifications();
        }

        /// <summary>
        /// Cancels first, so repeated pause or close events do not stack duplicates. If the setting
        /// is unset or false, nothing is scheduled and the queue is left as it was.
        /// </summary>
        void ScheduleNotification()
        {
            _notificationProcessor.CancelNotifications();

            if(_appSettings.NotificationsEnabled.HasValue && _appSettings.NotificationsEnabled.Value)
            {
                var activeNotifications = new List<ScheduledNotification>(_notifications.Count);
                while (_notifications.Count > 0)
                {
                    var n = _notifications.Dequeue();
                    // Items at or past their time are dropped for good, because they are dequeued
                    // and not re-added.
                    if(DateTime.Now < n.Time)
                        activeNotifications.Add(n);
                }

                // Config reminders are rebuilt on every call relative to the current time and are
                // never queued, so they are not carried forward.
                var dynamicNotifications = ScheduleLocalNotifications(_dynamicConfig);
                var allNotifications = new List<ScheduledNotification>(activeNotifications);
                allNotifications.AddRange(dynamicNotifications);

                // With nothing to send, the processor is not called.
                if (allNotifications.Count > 0)
                {
                    _notificationProcessor.ScheduleNotifications(allNotifications.ToArray());
                    // Bonus items go back into the queue because resume cancels them. The next
                    // pause can then schedule them again until they expire.
                    if (activeNotifications.Count > 0)
                    {
                        foreach (var n in activeNotifications)
                        {
                            _notifications.Enqueue(n);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Default texts and hour delays used when dynamic config has no matching key.
        /// </summary>
        private static class Message
        {
            public const string HeyUserFormat = "Hey{0}!";
            public const string PlayLottoBonus = "Don't miss your chance to play the Lotto Bonus game today! Click here to play now!";
            public const string LastChancePlayLottoBonus = "Last chance to play the Lotto Bonus game today! It expires in 24 hours!";
			public const string BonanzaBonusWaiting = "Your Bonanza Bonus is waiting for you with a whole lot of Spins and Wins! Claim Now!";
            public const string SpecialBonusWaiting = "It's time to Collect your Bonus! Spin and don't let it go to waste!";
            public const int SpecialBonusDefaultWaitingTime = 4;
            public const string SpecialBonusWaiting8Hours = "Downtowner, take a break, Claim your Amazing Bonus and Win Big!";
            public const int SpecialBonusWaiting8HoursTime = 8;
            public const string SpecialBonusWaiting24Hours = "Your Magnificent Bonus is waiting on Downtown Vegas! Take a stroll, Spin and Win!";
            public const int SpecialBonusWaiting24HoursTime = 24;
            public const string SpecialBonusWaiting72Hours = "Your Magnificent Bonus is waiting on Downtown Vegas! Take a stroll, Spin and Win!";
            public const int SpecialBonusWaiting72HoursTime = 72;
        }
    }
}
