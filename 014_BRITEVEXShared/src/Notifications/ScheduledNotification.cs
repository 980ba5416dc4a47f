/*
 * Pairs a local notification message with the time it should fire; both are fixed at construction.
 */
using System;

namespace BRITEVEX.Shared.Notifications
{
    public class ScheduledNotification
    {
        public readonly LocalNotificationMessage Message;
        /// <summary>
        /// The scheduler compares this with DateTime.Now to drop entries that have already passed.
        /// </summary>
        public readonly DateTime Time;

        public ScheduledNotification(LocalNotificationMessage message, DateTime time)
        {
            Message = message;
            Time = time;
        }

    }
}
