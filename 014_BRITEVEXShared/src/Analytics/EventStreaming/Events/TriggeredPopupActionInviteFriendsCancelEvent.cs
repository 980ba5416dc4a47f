/*
 * Cancel event for the invite-friends popup; it passes the fixed pair 0 and 0 to its base.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public class TriggeredPopupActionInviteFriendsCancelEvent : TriggeredPopupActionCancelEvent
    {
        public TriggeredPopupActionInviteFriendsCancelEvent() : base("0", "0")
        {
        }
    }
}
