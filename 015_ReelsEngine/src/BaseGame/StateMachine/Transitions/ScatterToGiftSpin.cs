/*
 * Fires on a non-bonus gift response with spins left that is not the start of a run. After
 * finishing it posts a SpinEvent rather than reposting the response.
 */
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using ReelsEngine.BaseGame.ReelNetAPI;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class ScatterToGiftSpin<TResponse>  : RepostResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public ScatterToGiftSpin(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState, responseHolder) { }

        protected override void RepostEvent()
        {
            StateMachine.SendEvent(new SpinEvent());
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Example: IsGift true and Count 2 pass, while the same response with IsBegin true
            // fails.
            return !re.Response.IsBonus && re.Response.FreeSpins.IsGift && re.Response.FreeSpins.Count > 0 && !re.Response.FreeSpins.IsBegin;
        }

    }
}
