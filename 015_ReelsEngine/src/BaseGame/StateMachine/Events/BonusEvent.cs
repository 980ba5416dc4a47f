/*
 * Marker event with no payload, internal to this assembly.
 */
using Evtero.Events;


namespace ReelsEngine.BaseGame.StateMachine.Events
{
    class BonusEvent : Event
    {

    }
}
