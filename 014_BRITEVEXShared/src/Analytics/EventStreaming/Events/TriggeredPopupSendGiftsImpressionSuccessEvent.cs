/*
 * Impression-success event for the send-gifts popup; it passes 2 and 1 to its base.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public class TriggeredPopupSendGiftsImpressionSuccessEvent : TriggeredPopupImpressionSuccessEvent
    {
        public TriggeredPopupSendGiftsImpressionSuccessEvent() : base("2", "1")
        {
        }
    }
}
