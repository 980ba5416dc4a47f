/*
 * Fires on every ResponseEvent of its response type without inspecting it, and posts nothing
 * afterward. Other events still fail the cast in the base class.
 */
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.ReelNetAPI;


namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class StoppingToStop<TResponse> : ResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public StoppingToStop(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState, responseHolder) { }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return true;
        }
    }
}
