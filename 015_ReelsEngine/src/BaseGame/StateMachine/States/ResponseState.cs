/*
 * An exclusive state that reads responses from a shared ResponseHolder and raises its own enter
 * and exit events carrying the current and previous responses. Each lifecycle override first calls
 * the Evtero base, then raises its event. Subscribers therefore run after base handling, with
 * whatever the holder contains at that moment.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.States
{
    public class ResponseState<TResponse> : ExclusiveState, IResponseState<TResponse> where TResponse : SpinResponse
    {
        /// <summary>
        /// The constructor lets this default to null, but every getter and lifecycle hook reads
        /// through it. A holder must therefore be supplied for any state that is entered.
        /// </summary>
        private readonly ResponseHolder<TResponse> _responseHolder;

        public ResponseState(BaseState parent, string id, ResponseHolder<TResponse> responseHolder = null)
            : base(parent)
        {
            _responseHolder = responseHolder;
            Id = id;
        }

        public TResponse CurrentResponse
        {
            get { return _responseHolder.CurrentResponse; }
        }

        public TResponse PreviousResponse
        {
            get { return _responseHolder.PreviousResponse; }
        }

        protected override void OnEntered(Evtero.Events.Event e)
        {
            base.OnEntered(e);

            ParamedEntered(CurrentResponse, PreviousResponse);
        }

        protected override void OnEntering(Evtero.Events.Event e)
        {
            base.OnEntering(e);

            ParamedEntering(CurrentResponse, PreviousResponse);
        }

        protected override void OnExit(Evtero.Events.Event e)
        {
            base.OnExit(e);

            ParamedExited(CurrentResponse, PreviousResponse);
        }

        /// <summary>
        /// Starts as an empty delegate, so raising it needs no null check even with no subscribers.
        /// </summary>
        public event StateParamedAction<TResponse> ParamedEntering = delegate { };

        public event StateParamedAction<TResponse> ParamedEntered = delegate { };

        public event StateParamedAction<TResponse> ParamedExited = delegate { };
    }
}
