/*
 * Impression-fail event for the send-gifts popup; it passes 0 and 1 to its base.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public class TriggeredPopupSendGiftsImpressionFailEvent : TriggeredPopupImpressionFailEvent
    {
        public TriggeredPopupSendGiftsImpressionFailEvent() : base("0", "1")
        {
        }
    }
}
