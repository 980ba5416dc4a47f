/*
 * A transition for a response with no free spins left after a previous response that had non-gift
 * free spins, excluding bonus responses.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class ScatterToEndFreespin<TResponse> : ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public ScatterToEndFreespin(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Here the gift flag is read from the previous response, not the current one; a null
            // PreviousResponse fails before it is read.
            return !re.Response.IsBonus && re.Response.FreeSpins.Count == 0 &&
                   PreviousResponse != null && PreviousResponse.FreeSpins.Count > 0 && !PreviousResponse.FreeSpins.IsGift;
        }
    }
}
