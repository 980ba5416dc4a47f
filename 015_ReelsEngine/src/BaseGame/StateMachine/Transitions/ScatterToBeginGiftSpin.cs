/*
 * A transition for a response that begins a gift free-spin round and is not a bonus; its repost
 * hook sends a new SpinEvent.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class ScatterToBeginGiftSpin<TResponse>:RepostResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public ScatterToBeginGiftSpin(BaseState targetState, ResponseHolder<TResponse> responseHolder) : 
            base(targetState, responseHolder)
        {
        }

        protected override void RepostEvent()
        {
            StateMachine.SendEvent(new SpinEvent());
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // The three & terms after IsBonus are all evaluated together; e.g. Count 8, IsBegin
            // true, IsGift true passes unless IsBonus is set.
            return !re.Response.IsBonus 
                && re.Response.FreeSpins.Count > 0 & re.Response.FreeSpins.IsBegin & re.Response.FreeSpins.IsGift;
        }
    }
}
