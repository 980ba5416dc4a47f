/*
 * A transition for a response in the middle of a gift free-spin round, with no scatter and no
 * round start; its repost hook sends a new SpinEvent.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class BonusToGiftSpin<TResponse>:RepostResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public BonusToGiftSpin(BaseState targetState, ResponseHolder<TResponse> responseHolder)
            : base(targetState, responseHolder)
        {
        }

        protected override void RepostEvent()
        {
            StateMachine.SendEvent(new SpinEvent());
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // IsBegin false separates this from BonusToBeginGiftSpin; e.g. Count 4, IsGift true,
            // IsBegin false and IsScatter false passes.
            return !re.Response.IsScatter &&
                re.Response.FreeSpins.Count > 0 && 
                re.Response.FreeSpins.IsGift &&
                !re.Response.FreeSpins.IsBegin
                ;
        }
    }
}
