/*
 * Fires on a plain, non-scatter response inside a gift run: spins left and not the start. After
 * finishing it posts a SpinEvent so the next gift spin starts.
 */
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;


namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class StopToGiftSpin<TResponse> : RepostResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public StopToGiftSpin(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState, responseHolder) { }

        protected override void RepostEvent()
        {
            StateMachine.SendEvent(new SpinEvent());
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Example: IsGift true and Count 1 pass, while Count 0 fails and is handled by the
            // end-of-run transitions.
            return !re.Response.IsBonus && !re.Response.IsScatter && !re.Response.FreeSpins.IsBegin && re.Response.FreeSpins.IsGift && re.Response.FreeSpins.Count > 0;
        }
    }
}
