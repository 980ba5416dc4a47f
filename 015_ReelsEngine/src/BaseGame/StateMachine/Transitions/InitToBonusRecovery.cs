/*
 * A transition whose test depends only on the response's bonus flag, receiving the shared response
 * holder through its base constructor.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class InitToBonusRecovery<TResponse> : ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public InitToBonusRecovery(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> e)
        {
            // Bonus is checked alone; InitToFreeSpinRecovery, InitToGiftSpinRecovery and
            // InitToIdle all require IsBonus false.
            return e.Response.IsBonus;
        }
    }
}
