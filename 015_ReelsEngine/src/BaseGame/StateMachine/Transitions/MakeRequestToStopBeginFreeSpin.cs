/*
 * A repost transition for a response that starts a non-gift free-spin round and is neither a bonus
 * nor a scatter.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class MakeRequestToStopBeginFreeSpin<TResponse>: RepostResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public MakeRequestToStopBeginFreeSpin(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

 

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // The free-spin count is not read here, only IsBegin; e.g. IsBegin true, IsGift false
            // and both other flags false passes.
            return !re.Response.IsBonus && !re.Response.IsScatter && 
                re.Response.FreeSpins.IsBegin && !re.Response.FreeSpins.IsGift;
        }
    }
}
