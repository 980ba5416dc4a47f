/*
 * Cancel event for the send-gifts popup; it passes the fixed pair 0 and 1 to its base.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public class TriggeredPopupActionSendGiftsCancelEvent : TriggeredPopupActionCancelEvent
    {
        public TriggeredPopupActionSendGiftsCancelEvent() : base("0", "1")
        {
        }
    }
}
