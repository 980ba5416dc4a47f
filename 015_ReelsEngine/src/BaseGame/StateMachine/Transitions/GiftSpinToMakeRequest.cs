/*
 * A repost transition that matches a SpinEvent and reposts MakeRequestEvent.Default, the event
 * MakeRequestTransition's EventTest accepts; its logic matches FreeSpinToMakeRequest line for
 * line.
 */
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class GiftSpinToMakeRequest : RepostTransition
    {
        public GiftSpinToMakeRequest(BaseState targetState):base(targetState)
        {
        }

        public override bool EventTest(Event e)
        {
            // Starts false, so a null event or any non-SpinEvent is rejected.
            bool res = false;
            
            if (e is SpinEvent)
            {
                res = true;
            }
            
            return res;
        }

        protected override void RepostEvent()
        {
            StateMachine.SendEvent(MakeRequestEvent.Default);
        }
    }
}
