/*
 * A transition for a response that opens a new gift free-spin round without a scatter; its repost
 * hook sends a new SpinEvent.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class BonusToBeginGiftSpin<TResponse>:RepostResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public BonusToBeginGiftSpin(BaseState targetState, ResponseHolder<TResponse> responseHolder)
            : base(targetState, responseHolder)
        {
        }

        protected override void RepostEvent()
        {
            StateMachine.SendEvent(new SpinEvent());
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Same guard as BonusToBeginFreeSpin but requiring IsGift true; e.g. Count 5, IsBegin
            // true, IsGift true passes, and IsBegin false matches BonusToGiftSpin instead.
            return !re.Response.IsScatter && 
                re.Response.FreeSpins.Count > 0 && 
                re.Response.FreeSpins.IsGift &&
                re.Response.FreeSpins.IsBegin
                ;
        }
    }
}
