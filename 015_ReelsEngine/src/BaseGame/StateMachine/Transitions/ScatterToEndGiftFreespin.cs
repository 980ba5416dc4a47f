/*
 * A transition for a response with no free spins left after a previous response that had gift free
 * spins, excluding bonus responses.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class ScatterToEndGiftFreespin<TResponse> : ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public ScatterToEndGiftFreespin(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Example: previous Count 1 with IsGift true and current Count 0 passes; previous
            // IsGift false matches ScatterToEndFreespin instead.
            return !re.Response.IsBonus && re.Response.FreeSpins.Count == 0 &&
                   PreviousResponse != null && PreviousResponse.FreeSpins.Count > 0 && PreviousResponse.FreeSpins.IsGift;
        }
    }
}
