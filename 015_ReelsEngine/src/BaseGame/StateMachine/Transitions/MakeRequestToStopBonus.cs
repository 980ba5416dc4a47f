/*
 * A repost transition guarded only by the response's bonus flag, with no override of the repost
 * step.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class MakeRequestToStopBonus<TResponse>: RepostResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public MakeRequestToStopBonus(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }



        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Every bonus response passes here regardless of scatter or free-spin state.
            return re.Response.IsBonus;
        }
    }
}
