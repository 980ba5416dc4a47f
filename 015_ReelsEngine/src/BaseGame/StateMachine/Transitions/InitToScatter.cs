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
        /// Scatter is not checked against bonus here, so both flags set can match this and
        /// InitToBonusRecovery.
        /// </summary>
        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return re.Response.IsScatter;
        }
    }
}
