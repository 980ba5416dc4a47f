/*
 * A transition guarded only by the response's bonus flag, receiving the shared response holder
 * through its base constructor; it has no repost hook of its own.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class BonusRecoveryToBonus<TResponse>: ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public BonusRecoveryToBonus(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Exact complement of the test in BonusRecoveryToInit.
            return re.Response.IsBonus;
        }
    }
}
