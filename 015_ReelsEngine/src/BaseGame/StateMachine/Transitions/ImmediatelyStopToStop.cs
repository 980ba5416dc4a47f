/*
 * Its EventTest override decides the match by event type alone, accepting only StopEvent; the
 * response test returns true unconditionally.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class ImmediatelyStopToStop<TResponse>: ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public ImmediatelyStopToStop(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }


        public override bool EventTest(Event e)
        {
            // A null event or any other event type yields false.
            return e is StopEvent;
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return true;
        }
    }
}
