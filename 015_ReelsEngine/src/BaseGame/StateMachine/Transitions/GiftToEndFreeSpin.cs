/*
 * A transition taken when a response has no free spins left and is neither a bonus nor a scatter.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class GiftToEndFreeSpin<TResponse> : ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public GiftToEndFreeSpin(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
            base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Example: Count 0 with both flags false passes; Count 0 with IsScatter true fails.
            return !re.Response.IsBonus && !re.Response.IsScatter && re.Response.FreeSpins.Count == 0;
        }
    }
}
