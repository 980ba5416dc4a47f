namespace Evtero.Events
{
    public interface IEventFilter
    {
        /// <summary>
        /// True means the event passes to the listener.
        /// </summary>
        bool FilterEvent(IEventListener listener, Event e);
    }
}
