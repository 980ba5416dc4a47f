/*
 * Issues the spin request asynchronously when a MakeRequestEvent arrives and stores the result in
 * the shared holder. The transition's action is a LazyAction over MakeRequestAction, which starts
 * the requestor and returns a WaitAction. The task continuation later writes the response, sets
 * Continue on the target MakeRequest state and sets Skip on that WaitAction, all inside a callback
 * handed to the game thread environment's MarshalAsync.
 */
using System;
using System.Threading.Tasks;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.States;
using XLog;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Fsm;
using Evtero.Events;

namespace ReelsEngine.BaseGame.StateMachine.Transitions
{
    public class MakeRequestTransition<TResponse>:AbstractTransition where TResponse : SpinResponse
    {
        private readonly MakeRequest<TResponse> _makeRequestState;
        private readonly ISpinRequestor<TResponse> _requestor;
        private readonly IThreadEnvironment _gameThreadEnvironment;
        private readonly ResponseHolder<TResponse> _responseHolder;

        public MakeRequestTransition(
            MakeRequest<TResponse> targetState,
            ISpinRequestor<TResponse> requestor,
            IThreadEnvironment gameThreadEnvironment,
            ResponseHolder<TResponse> responseHolder) : base(targetState)
        {
            _makeRequestState = targetState;
            _requestor = requestor;
            _gameThreadEnvironment = gameThreadEnvironment;
            _responseHolder = responseHolder;
            Action = new LazyAction(MakeRequestAction);
        }

        private AbstractIntervalAction MakeRequestAction()
        {
            var waitAction = new WaitAction();
            // The WaitAction is passed as the continuation state so ContinuationAction can release
            // the same instance.
            _requestor.DoRequest().ContinueWith(ContinuationAction, waitAction);
            return waitAction;
        }

        private void ContinuationAction(Task<TResponse> task, object state)
        {
            // A faulted or cancelled request is treated as a null response; reading Exception marks
            // any fault as observed.
            var error = task.Exception;
            TResponse response = task.Status == TaskStatus.RanToCompletion ? task.Result : null;
            var waitAction = (WaitAction)state;
            _gameThreadEnvironment.MarshalAsync(() =>
                {
                    if (response != null)
                    {
                        // Order matters: the old current response must move to PreviousResponse
                        // before being overwritten; holder (A, B) plus response C becomes (B, C).
                        _responseHolder.PreviousResponse = _responseHolder.CurrentResponse;
                        _responseHolder.CurrentResponse = response;
                        // On a null response neither the holder nor Continue changes.
                        _makeRequestState.Continue = true;
                    }
                    // Set on every path, so the wait ends whether or not a response arrived.
                    waitAction.Skip = true;
                }
            );
        }

        public override bool EventTest(Event e)
        {
            return e is MakeRequestEvent;
        }
    }
}
