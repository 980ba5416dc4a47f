/*
 * A transition for a response that opens a new non-gift free-spin round without a scatter; its
 * repost hook sends a new SpinEvent.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class BonusToBeginFreeSpin<TResponse>:RepostResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public BonusToBeginFreeSpin(BaseState targetState, ResponseHolder<TResponse> responseHolder)
            : base(targetState, responseHolder)
        {
        }

        protected override void RepostEvent()
        {
            StateMachine.SendEvent(new SpinEvent());
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // All four must hold: IsScatter false, Count above 0, IsBegin true, IsGift false; e.g.
            // Count 10 with IsBegin true passes, while IsBegin false matches BonusToFreeSpin
            // instead.
            return !re.Response.IsScatter && 
                re.Response.FreeSpins.Count > 0 && 
                re.Response.FreeSpins.IsBegin &&
                !re.Response.FreeSpins.IsGift
                ;
        }
    }
}
