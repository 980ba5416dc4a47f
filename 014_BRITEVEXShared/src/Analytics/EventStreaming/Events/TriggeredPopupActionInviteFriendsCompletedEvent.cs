/*
 * Completed event for the invite-friends popup; it passes 1 and 0 to its base, while the cancel
 * event passes 0 and 0.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public class TriggeredPopupActionInviteFriendsCompletedEvent : TriggeredPopupActionCompletedEvent
    {
        public TriggeredPopupActionInviteFriendsCompletedEvent() : base("1", "0")
        {
        }
    }
}
