/*
 * A transition for a response that finishes a gift free-spin round: the previous response still
 * had free spins, the current one has none, and IsGift is true.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class BonusToEndGiftFreeSpin<TResponse> : ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public BonusToEndGiftFreeSpin(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Differs from BonusToEndFreeSpin only in requiring IsGift true; a null
            // PreviousResponse makes the test false before any count is read.
            return 
                !re.Response.IsScatter &&
                PreviousResponse != null &&
                PreviousResponse.FreeSpins.Count > 0 & 
                re.Response.FreeSpins.Count == 0 &&
                re.Response.FreeSpins.IsGift;
        }
    }
}
