/*
 * A transition for a response that begins a non-gift free-spin round and is not a bonus; its
 * repost hook sends a new SpinEvent.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class ScatterToBeginFreeSpin<TResponse>:RepostResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public ScatterToBeginFreeSpin(BaseState targetState, ResponseHolder<TResponse> responseHolder) 
            : base(targetState, responseHolder)
        {
        }

        protected override void RepostEvent()
        {
            StateMachine.SendEvent(new SpinEvent());
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // The single & evaluates both the Count and IsBegin terms; e.g. Count 8, IsBegin true,
            // IsGift false, IsBonus false passes.
            return !re.Response.IsBonus && re.Response.FreeSpins.Count > 0 & re.Response.FreeSpins.IsBegin &&
            !re.Response.FreeSpins.IsGift
                ;
        }
    }
}
