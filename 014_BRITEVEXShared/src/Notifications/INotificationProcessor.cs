/*
 * Schedules a batch of local notifications, or cancels them.
 */
namespace BRITEVEX.Shared.Notifications
{
    public interface INotificationProcessor
    {
        void ScheduleNotifications(ScheduledNotification[] scheduledNotifications);
        void CancelNotifications();
    }
}
