/*
 * Fires whenever IsBonus is set, whatever the scatter or free-spin fields say. Response-testing
 * transitions such as StopToScatter and StopToRegularSpin exclude bonus responses, so they do not
 * compete with this one.
 */
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;


namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class StopToBonus<TResponse> : ResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public StopToBonus(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState, responseHolder) { }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return re.Response.IsBonus;
        }
    }
}
