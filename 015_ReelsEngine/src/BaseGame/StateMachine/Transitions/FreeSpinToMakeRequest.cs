/*
 * A non-generic repost transition that matches a SpinEvent and reposts MakeRequestEvent.Default,
 * the event that MakeRequestTransition's EventTest accepts.
 */
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class FreeSpinToMakeRequest : RepostTransition
    {
        public FreeSpinToMakeRequest(BaseState targetState):base(targetState)
        {
        }

        public override bool EventTest(Event e)
        {
            // Any event other than a SpinEvent, including null, leaves this false.
            bool res = false;
            
            if (e is SpinEvent)
            {
                res = true;
            }
            
            return res;
        }

        protected override void RepostEvent()
        {
            // The same Default instance is sent each time rather than a new event.
            StateMachine.SendEvent(MakeRequestEvent.Default);
        }
    }
}
