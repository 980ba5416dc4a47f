/*
 * Base for streamed events that copies the event type into a public msg_short field.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming {
    using SF.Common.EventStreaming;

    public abstract class EventBase : ESEventBase {
        public readonly string msg_short;

        protected EventBase(string eventType) : base(eventType) {
            this.msg_short = eventType;
        }
    }
}
