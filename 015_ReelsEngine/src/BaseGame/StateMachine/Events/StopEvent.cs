/*
 * Payload-free event that StopToImmediatelyStop both fires on and reposts.
 */
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Events
{
    public class StopEvent : Event
    {
    }
}
