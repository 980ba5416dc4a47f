using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    /// <summary>
    /// On start, a scatter response goes to the scatter state.
    /// </summary>
    public class InitToScatter<TResponse> : ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public InitToScatter(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
                base(targetState, responseHolder)
        {
        }

        /// <summary>
        /// A response that is also a bonus is left to InitToBonusRecovery, which takes priority.
        /// </summary>
        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return !re.Response.IsBonus && re.Response.IsScatter;
        }
    }
}
