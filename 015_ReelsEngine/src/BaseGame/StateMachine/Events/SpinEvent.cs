/*
 * Payload-free event that the free and gift spin transitions post after finishing.
 */
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Events
{
    public class SpinEvent : Event
    {
    }
}
