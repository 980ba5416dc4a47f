/*
 * Receives events through SendEvent and exposes a settable BlockEvents flag.
 */
namespace Evtero.Events
{
    public interface IEventListener
    {
        bool BlockEvents { get; set; }
        void SendEvent(Event e);
    }
}
