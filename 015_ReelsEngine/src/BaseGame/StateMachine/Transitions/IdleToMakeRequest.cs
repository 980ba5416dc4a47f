/*
 * A repost transition that turns a SpinEvent into MakeRequestEvent.Default, the event that
 * MakeRequestTransition's EventTest accepts.
 */
using XLog;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class IdleToMakeRequest : RepostTransition
    {
        public IdleToMakeRequest(BaseState targetState):base(targetState)
        {
        }

        public override bool EventTest(Event e)
        {
            // Only the event type matters; a null or any other event leaves the result false.
            bool res = false;
            
            if (e is SpinEvent)
            {
                res = true;
            }
            
            return res;
        }

        protected override void RepostEvent()
        {
            // Reposts one shared Default instance rather than creating a new event.
            StateMachine.SendEvent(MakeRequestEvent.Default);
        }
    }
}
