/*
 * A repost transition for a non-gift, non-starting free-spin response while a round is running or
 * has just finished.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class MakeRequestToStopFreeSpin<TResponse>: RepostResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public MakeRequestToStopFreeSpin(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }



        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Current Count 0 with previous Count 3 still passes, so the round's last spin
            // matches; PreviousResponse is read only when the other checks pass and the current
            // count is 0.
            return !re.Response.FreeSpins.IsBegin && !re.Response.FreeSpins.IsGift && 
                (re.Response.FreeSpins.Count > 0 || PreviousResponse.FreeSpins.Count > 0);
        }
    }
}
