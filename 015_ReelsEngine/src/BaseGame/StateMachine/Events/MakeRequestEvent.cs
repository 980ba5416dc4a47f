/*
 * Payload-free event with one shared static instance for reuse.
 */
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Events
{
    public class MakeRequestEvent : Event
    {
        public static readonly MakeRequestEvent Default = new MakeRequestEvent();
    }
}
