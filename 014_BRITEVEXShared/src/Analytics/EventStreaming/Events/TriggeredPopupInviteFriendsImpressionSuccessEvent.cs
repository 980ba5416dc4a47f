/*
 * Impression-success event for the invite-friends popup; it passes the fixed pair 1 and 0 to its
 * base.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public class TriggeredPopupInviteFriendsImpressionSuccessEvent : TriggeredPopupImpressionSuccessEvent
    {
        public TriggeredPopupInviteFriendsImpressionSuccessEvent() : base("1", "0")
        {
        }
    }
}
