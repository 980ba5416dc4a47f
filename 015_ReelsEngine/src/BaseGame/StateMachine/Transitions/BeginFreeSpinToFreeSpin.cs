/*
 * A transition that accepts a spin response carrying remaining non-gift free spins, and whose
 * repost hook sends a new SpinEvent to the state machine.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class BeginFreeSpinToFreeSpin<TResponse>: RepostResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public BeginFreeSpinToFreeSpin(BaseState targetState,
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
            // Count 3 with IsGift false passes; Count 0, or any gift round, fails and is left to
            // BeginGiftSpinToGiftSpin.
            return (re.Response.FreeSpins.Count > 0 &&  !re.Response.FreeSpins.IsGift);
        }
    }
}
