/*
 * Fires on a plain response with zero free spins when the previous response still had gift spins.
 * Example: previous Count 1 with IsGift true and current Count 0 fires.
 */
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;


namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class StopToEndGiftFreeSpin<TResponse> : ResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public StopToEndGiftFreeSpin(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState, responseHolder) { }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return !re.Response.IsBonus &&
                   !re.Response.IsScatter &&
                   re.Response.FreeSpins.Count == 0 &&
                   PreviousResponse != null &&
                   PreviousResponse.FreeSpins.Count > 0 &&
                   PreviousResponse.FreeSpins.IsGift;
        }
    }
}
