/*
 * Fires on a response that is not bonus, not gift, has free spins left and is not the start of a
 * run. After finishing it posts a SpinEvent instead of reposting the response, which starts the
 * next spin.
 */
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using ReelsEngine.BaseGame.ReelNetAPI;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class ScatterToFreeSpin<TResponse> : RepostResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public ScatterToFreeSpin(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState, responseHolder) { }

        protected override void RepostEvent()
        {
            StateMachine.SendEvent(new SpinEvent());
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Example: Count 3, IsGift false, IsBegin false and IsBonus false pass, while Count 0
            // fails.
            return !re.Response.IsBonus && !re.Response.FreeSpins.IsGift && re.Response.FreeSpins.Count > 0 && !re.Response.FreeSpins.IsBegin;
        }

    }
}
