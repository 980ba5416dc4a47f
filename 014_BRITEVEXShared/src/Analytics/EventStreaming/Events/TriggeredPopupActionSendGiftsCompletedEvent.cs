/*
 * Completed event for the send-gifts popup; it passes the fixed pair 2 and 1 to its base.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public class TriggeredPopupActionSendGiftsCompletedEvent : TriggeredPopupActionCompletedEvent
    {
        public TriggeredPopupActionSendGiftsCompletedEvent() : base("2", "1")
        {
        }
    }
}
