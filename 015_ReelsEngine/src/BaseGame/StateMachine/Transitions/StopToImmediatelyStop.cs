/*
 * Fires on any StopEvent rather than on responses. After finishing it posts a fresh StopEvent to
 * the root machine, so the target state receives a stop as well.
 */
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;


namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class StopToImmediatelyStop<TResponse> : RepostResponseTransition<TResponse> where TResponse : SpinResponse
    {
        public StopToImmediatelyStop(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState, responseHolder) { }

        protected override void RepostEvent()
        {
            StateMachine.SendEvent(new StopEvent());
        }

        /// <summary>
        /// Replaces the base response filtering completely, so ResponseEvents never match and
        /// ResponseEventTest is not reached through this method.
        /// </summary>
        public override bool EventTest(Evtero.Events.Event e)
        {
            bool i = false;
            if (e is StopEvent)
                i = true;            
            return i;
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return true;
        }
    }
}
