/*
 * Fires when a non-bonus, non-scatter response begins a gift run, and posts nothing afterward.
 * Example: IsBegin true with IsGift false goes to StopToBeginFreeSpin instead.
 */
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using ReelsEngine.BaseGame.ReelNetAPI;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class StopToBeginGiftSpin<TResponse>  : ResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public StopToBeginGiftSpin(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState, responseHolder) { }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return !re.Response.IsBonus && !re.Response.IsScatter && re.Response.FreeSpins.IsBegin && re.Response.FreeSpins.IsGift;
        }
    }
}
