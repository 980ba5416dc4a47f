/*
 * A repost transition taken when a response is not a bonus; it overrides only the test, so any
 * reposting comes from the base class.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class BonusRecoveryToInit<TResponse>: RepostResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public BonusRecoveryToInit(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Exact complement of BonusRecoveryToBonus, so exactly one of the two tests returns
            // true for a given response.
            return !re.Response.IsBonus;
        }
    }
}
