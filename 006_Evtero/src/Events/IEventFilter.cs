namespace Evtero.Events
{
    public interface IEventFilter
    {
        /// <summary>
        /// True stops the event at the listener: it goes no further.
        /// </summary>
        bool FilterEvent(IEventListener listener, Event e);
    }
}
