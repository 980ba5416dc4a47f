/*
 * A transition accepting any response with free spins remaining, whose repost hook sends a new
 * SpinEvent to the state machine.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class GiftSpinRecoveryToGiftSpin<TResponse>: RepostResponseTransition<TResponse>  where TResponse : SpinResponse
    {

        public GiftSpinRecoveryToGiftSpin(BaseState targetState,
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
            // Same test as FreeSpinRecoveryToFreeSpin: the gift flag is not read, so Count 1
            // passes and Count 0 fails.
            return re.Response.FreeSpins.Count > 0;
        }
    }
}
