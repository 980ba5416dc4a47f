/*
 * A transition for a starting response that has gift free spins remaining and is not a bonus.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class InitToGiftSpinRecovery<TResponse>: ResponseTransition<TResponse>  where TResponse : SpinResponse
    {

        public InitToGiftSpinRecovery(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Example: Count 6, IsGift true, IsBonus false passes; IsGift false instead matches
            // InitToFreeSpinRecovery.
            return re.Response.FreeSpins.Count > 0 && re.Response.FreeSpins.IsGift && !re.Response.IsBonus;
        }
    }
}
