using System.Threading;
using System.Threading.Tasks;

namespace Core.Async
{
    /// <summary>
    /// An asynchronous version of the ManualResetEvent class.
    /// </summary>
    public sealed class AsyncManualResetEvent
    {
        /// <summary>
        /// Guards every read and replacement of _tcs, because Reset swaps in a new source while
        /// other threads may be reading it.
        /// </summary>
        private readonly object _sync;
        /// <summary>
        /// A completed task means the event is set. Reset replaces a completed source and never
        /// reuses it.
        /// </summary>
        private TaskCompletionSource<object> _tcs;

        /// <summary>
        /// Construct a new instance of this class, in the unset state.
        /// </summary>
        public AsyncManualResetEvent() : this(false)
        {
        }

        /// <summary>
        /// Construct a new instance of this class, in the specified state.
        /// </summary>
        /// <param name="set">A value indicating whether the event is already set.</param>
        public AsyncManualResetEvent(bool set)
        {
            _sync = new object();
            _tcs = new TaskCompletionSource<object>();

            if (set)
            {
                _tcs.SetResult(null);
            }
        }

        /// <summary>
        /// Asynchronously notify the caller when the event is set.
        /// </summary>
        public Task WaitAsync()
        {
            Task result;

            lock (_sync)
            {
                // The task is captured under the lock, so a caller keeps the one it got even if
                // Reset replaces the source later.
                result = _tcs.Task;
            }

            return result;
        }

        /// <summary>
        /// Block the current thread until an event is set.
        /// </summary>
        public void Wait()
        {
            WaitAsync().Wait();
        }

        /// <summary>
        /// Block the current thread until an event is set or until cancellation is requested for the specified cancellation token.
        /// <param name="cancellationToken">Cancellation token to observe.</param>
        /// </summary>
        public void Wait(CancellationToken cancellationToken)
        {
            var task = WaitAsync();

            // If the event is already set, the method returns without observing the token, even
            // when cancellation was requested.
            if (task.IsCompleted)
            {
                return;
            }

            task.Wait(cancellationToken);
        }

        /// <summary>
        /// Set the event, notifying all callers.
        /// </summary>
        public void Set()
        {
            lock (_sync)
            {
                // TrySetResult makes calling Set again while already set harmless. SetResult would
                // throw on the second call.
                _tcs.TrySetResult(null);
            }
        }

        /// <summary>
        /// Clear the event.
        /// </summary>
        public void Reset()
        {
            lock (_sync)
            {
                // Only a completed source is replaced, so callers already waiting on an unset
                // event keep their task and are released by the next Set.
                if (_tcs.Task.IsCompleted)
                {
                    _tcs = new TaskCompletionSource<object>();
                }
            }
        }
    }
}
