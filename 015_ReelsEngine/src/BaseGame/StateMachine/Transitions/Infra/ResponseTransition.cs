/*
 * A transition that fires only on a ResponseEvent of its response type that passes the subclass
 * test, and posts nothing afterward. Current and previous responses come from a shared holder.
 */
using ReelsEngine.BaseGame.StateMachine.States;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.ReelNetAPI;

namespace ReelsEngine.BaseGame.StateMachine.Transitions.Infra
{
    public abstract class ResponseTransition<TResponse> : Evtero.Fsm.AbstractTransition, IResponseTransition<TResponse> where TResponse : SpinResponse
    {       
        private readonly ResponseHolder<TResponse> _responseHolder;

        protected ResponseTransition(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState)
        {
            _responseHolder = responseHolder;
        }

        public TResponse CurrentResponse
        {
            get { return _responseHolder.CurrentResponse; }
        }

        public TResponse PreviousResponse
        {
            get { return _responseHolder.PreviousResponse; }
        }

        /// <summary>
        /// For example, a StopEvent or a ResponseEvent with a different type argument makes the
        /// as-cast return null. The result is then false and ResponseEventTest is never called.
        /// </summary>
        public override bool EventTest(Evtero.Events.Event e)
        {
            ResponseEvent<TResponse> re = e as ResponseEvent<TResponse>;

            return re != null && ResponseEventTest(re);
        }


        /// <summary>
        /// Receives a non-null event and decides from its response and, if needed, from
        /// PreviousResponse.
        /// </summary>
        protected abstract bool ResponseEventTest(ResponseEvent<TResponse> re);
    }
}
