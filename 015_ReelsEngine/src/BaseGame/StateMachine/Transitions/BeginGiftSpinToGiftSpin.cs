/*
 * The gift counterpart of BeginFreeSpinToFreeSpin: it accepts a response whose free spins are
 * gifts and still pending, and its repost hook sends a new SpinEvent.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class BeginGiftSpinToGiftSpin<TResponse>: RepostResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public BeginGiftSpinToGiftSpin(BaseState targetState,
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
            // Count 2 with IsGift true passes; IsGift false, or Count 0, fails whatever the other
            // value is.
            return (re.Response.FreeSpins.Count > 0 &&  re.Response.FreeSpins.IsGift);
        }
    }
}
