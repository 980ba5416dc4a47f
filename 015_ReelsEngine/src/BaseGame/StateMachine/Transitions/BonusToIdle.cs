/*
 * A transition taken when neither the current nor the previous response carries free spins and the
 * current response is not a scatter.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class BonusToIdle<TResponse> : ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public BonusToIdle(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // A null PreviousResponse counts as no free spins; the single & still evaluates both
            // sides, e.g. previous null with current Count 0 passes.
            return
                !re.Response.IsScatter &&
                (
                    (PreviousResponse == null || PreviousResponse.FreeSpins.Count == 0) & 
                    re.Response.FreeSpins.Count == 0);
        }
    }
}
