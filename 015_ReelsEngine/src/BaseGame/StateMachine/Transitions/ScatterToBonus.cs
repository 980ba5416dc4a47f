/*
 * A transition guarded only by the response's bonus flag.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class ScatterToBonus<TResponse> : ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public ScatterToBonus(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Every other Scatter transition here requires IsBonus false, so a bonus response can
            // only match this one.
            return re.Response.IsBonus;
        }
    }
}
