/*
 * A transition for a starting response that has non-gift free spins remaining and is not a bonus.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class InitToFreeSpinRecovery<TResponse>: ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public InitToFreeSpinRecovery(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Example: Count 6, IsGift false, IsBonus false passes; the same values with IsBonus
            // true match InitToBonusRecovery instead.
            return re.Response.FreeSpins.Count > 0 && !re.Response.FreeSpins.IsGift && !re.Response.IsBonus;
        }
    }
}
