/*
 * A transition accepting any response that still has free spins, with a repost hook that sends a
 * new SpinEvent to the state machine.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class FreeSpinRecoveryToFreeSpin<TResponse>: RepostResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public FreeSpinRecoveryToFreeSpin(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        protected override void RepostEvent()
        {
            StateMachine.SendEvent(new SpinEvent());
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // No gift, begin or bonus flag is checked here; Count 1 passes and Count 0 fails.
            return re.Response.FreeSpins.Count > 0;
        }
    }
}
