/*
 * Fires on a plain, non-bonus, non-scatter response with no free spins when there was no previous
 * response or it had none either, and reposts the current response. Example: previous Count 2
 * fails here and goes to an end-of-run transition instead.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class StopToRegularSpin<TResponse>  : RepostResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public StopToRegularSpin(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState, responseHolder) { }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return !re.Response.IsBonus && !re.Response.IsScatter && re.Response.FreeSpins.Count == 0 && (PreviousResponse == null || PreviousResponse.FreeSpins.Count == 0);
        }
    }
}
