/*
 * A repost transition for an ordinary spin: no bonus, no scatter, and no free spins in either the
 * current or the previous response.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class MakeRequestToStopRegularSpin<TResponse>: RepostResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public MakeRequestToStopRegularSpin(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }



        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Current Count 0 with previous Count 1 fails here; the previous count is read only
            // after the three current-response checks pass.
            return !re.Response.IsBonus && !re.Response.IsScatter && re.Response.FreeSpins.Count == 0 
                    && PreviousResponse.FreeSpins.Count == 0;
        }
    }
}
