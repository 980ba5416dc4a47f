/*
 * A transition whose test reads only the current response's free-spin count.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class RegularSpinToIdle<TResponse>:ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public RegularSpinToIdle(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Bonus and scatter flags are ignored; Count 0 passes and any positive count fails.
            return re.Response.FreeSpins.Count == 0;
        }
    }
}
