/*
 * A response transition whose EventTest override matches only a BonusEvent; its response test
 * returns true for every response.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class MakeRequestToBonus<TResponse>: ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public MakeRequestToBonus(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        public override bool EventTest(Event e)
        {
            // The match is by event type alone; a null or any other event returns false.
            return e is BonusEvent;
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return true;
        }
    }
}
