/*
 * Fires when a non-bonus, non-scatter response begins a free-spin run that is not a gift run, and
 * posts nothing afterward. Example: IsBegin true with IsGift true goes to StopToBeginGiftSpin
 * instead.
 */
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;


namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class StopToBeginFreeSpin<TResponse> : ResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public StopToBeginFreeSpin(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState, responseHolder) { }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return !re.Response.IsBonus && !re.Response.IsScatter && re.Response.FreeSpins.IsBegin && !re.Response.FreeSpins.IsGift;
        }
    }
}
