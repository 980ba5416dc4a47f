/*
 * A repost transition accepting any response that is neither a bonus nor a scatter; it overrides
 * only the test.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class EndFreeSpinToIdle<TResponse>: RepostResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public EndFreeSpinToIdle(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Example: IsBonus false and IsScatter false passes whatever the free-spin count is.
            return !re.Response.IsBonus && !re.Response.IsScatter;
        }
    }
}
