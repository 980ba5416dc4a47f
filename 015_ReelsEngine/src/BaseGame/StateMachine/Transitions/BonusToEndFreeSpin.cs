/*
 * A transition for a response that finishes a non-gift free-spin round: the previous response
 * still had free spins, the current one has none.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class BonusToEndFreeSpin<TResponse> : ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public BonusToEndFreeSpin(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // PreviousResponse is null-checked before use; the single & evaluates both counts,
            // e.g. previous Count 1 and current Count 0 passes, previous Count 0 fails.
            return 
                !re.Response.IsScatter &&
                PreviousResponse != null &&
                PreviousResponse.FreeSpins.Count > 0 & 
                re.Response.FreeSpins.Count == 0 &&
                !re.Response.FreeSpins.IsGift;
        }
    }
}
