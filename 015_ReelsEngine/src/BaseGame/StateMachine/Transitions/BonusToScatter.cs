/*
 * A transition guarded only by the scatter flag, so it matches exactly the responses that every
 * other Bonus transition's IsScatter false check rejects.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using XLog;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class BonusToScatter<TResponse> : ResponseTransition<TResponse>  where TResponse : SpinResponse
    {
        public BonusToScatter(BaseState targetState,
            ResponseHolder<TResponse> responseHolder)
            : 
                base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            // Free-spin and bonus flags are not read at all.
            return re.Response.IsScatter;
        }
    }
}
