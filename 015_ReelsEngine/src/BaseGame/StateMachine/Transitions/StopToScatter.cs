/*
 * Fires on any non-bonus response with the scatter flag, whatever its free-spin fields, and posts
 * nothing after finishing.
 */
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;


namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class StopToScatter<TResponse> : ResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public StopToScatter(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState, responseHolder) { }


        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return !re.Response.IsBonus && re.Response.IsScatter;
        }
    }
}
