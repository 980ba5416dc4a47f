/*
 * Fires on a plain, non-scatter response that is inside a non-gift free-spin run: spins left and
 * not the start. After finishing it posts a SpinEvent so the next free spin starts without
 * waiting.
 */
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;


namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class StopToFreeSpin<TResponse> : RepostResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public StopToFreeSpin(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState, responseHolder) { }

        protected override void RepostEvent()
        {
            StateMachine.SendEvent(new SpinEvent());
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Example: Count 4, IsBegin false and IsGift false pass, while Count 4 with IsBegin
            // true goes to StopToBeginFreeSpin.
            return !re.Response.IsBonus && !re.Response.IsScatter && re.Response.FreeSpins.Count > 0 && !re.Response.FreeSpins.IsBegin && !re.Response.FreeSpins.IsGift;
        }
    }
}
