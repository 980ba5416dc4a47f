/*
 * Impression-fail event for the invite-friends popup; it passes 0 and 0 to its base.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public class TriggeredPopupInviteFriendsImpressionFailEvent : TriggeredPopupImpressionFailEvent
    {
        public TriggeredPopupInviteFriendsImpressionFailEvent() : base("0", "0")
        {
        }
    }
}
