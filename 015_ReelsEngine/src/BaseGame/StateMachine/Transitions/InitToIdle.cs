/*
 * A transition for a starting response with no bonus, no free spins and no scatter.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class InitToIdle<TResponse> : ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public InitToIdle(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // All three conditions must hold; e.g. Count 0 with IsScatter true fails, leaving that
            // response to InitToScatter.
            return !re.Response.IsBonus && re.Response.FreeSpins.Count == 0 && !re.Response.IsScatter;
        }
    }
}
