/*
 * A transition that fires only on a ResponseEvent of its exact response type that also passes the
 * subclass test, and posts another event to the root machine when it finishes. By default the
 * repost is a new ResponseEvent with the holder's current response, so the target state sees the
 * response again. Subclasses may post a different event instead.
 */
using ReelsEngine.BaseGame.StateMachine.States;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.ReelNetAPI;

namespace ReelsEngine.BaseGame.StateMachine.Transitions.Infra
{
    public abstract class  RepostResponseTransition<TResponse> : RepostTransition, IResponseTransition<TResponse> where TResponse : SpinResponse
    {          
        private readonly ResponseHolder<TResponse> _responseHolder;

        protected RepostResponseTransition(Evtero.Fsm.BaseState targetState, ResponseHolder<TResponse> responseHolder) : base(targetState)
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
        /// Reads the holder at repost time rather than the event that triggered the transition, so
        /// a holder updated in between is what gets sent.
        /// </summary>
        protected override void RepostEvent()
        {
            StateMachine.SendEvent(new ResponseEvent<TResponse>(CurrentResponse));
        }

        public override bool EventTest(Evtero.Events.Event e)
        {
            // The as-cast gives null for other event types and for other type arguments, and those
            // events fail the test.
            ResponseEvent<TResponse> re = e as ResponseEvent<TResponse>;

            return re != null && ResponseEventTest(re);
        }

        protected abstract bool ResponseEventTest(ResponseEvent<TResponse> re);
    }
}
