/*
 * Fires on a non-bonus response with zero free spins, ignoring the scatter flag. It keeps the
 * default repost, so after finishing the current response is sent to the machine again.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class ScatterToRegularSpin<TResponse>  : RepostResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public ScatterToRegularSpin(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState, responseHolder) { }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return !re.Response.IsBonus && re.Response.FreeSpins.Count == 0;
        }
    }
}
