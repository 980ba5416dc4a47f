/*
 * A repost transition for a response that starts a gift free-spin round and is neither a bonus nor
 * a scatter.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class MakeRequestToStopBeginGift<TResponse>: RepostResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public MakeRequestToStopBeginGift(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }



        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Differs from MakeRequestToStopBeginFreeSpin only by requiring IsGift true; the count
            // is not read, so IsBegin alone marks the start.
            return !re.Response.IsBonus && !re.Response.IsScatter && re.Response.FreeSpins.IsBegin 
                                        && re.Response.FreeSpins.IsGift;
        }
    }
}
