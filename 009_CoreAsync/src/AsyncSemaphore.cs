/*
 * Limits concurrent holders to a number of permits and hands out tasks that complete once a permit
 * is obtained. WaitAsync takes a permit at once if _count is nonzero; otherwise it queues a
 * TaskCompletionSource in FIFO order. Release gives its permit straight to the oldest waiter, or
 * returns it to _count when no one waits. A waiter whose token is canceled is removed from the
 * queue, and its task is canceled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Async
{
    public sealed class AsyncSemaphore
    {
        /// <summary>
        /// Shared results: Completed for a permit granted at once, Canceled when no permit is free
        /// and the token is already canceled.
        /// </summary>
        private static readonly Task Completed = Task.FromResult<object>(null);
        private static readonly Task Canceled = GetCanceledTask();
        private readonly Object _mutex;
        private readonly List<TaskCompletionSource<object>> _tcsList;
        private int _count;

        public AsyncSemaphore(int initialCount)
        {
            _mutex = new Object();

            if (initialCount < 0)
            {
                throw new ArgumentOutOfRangeException("initialCount", "Value should be greater or equal to zero.");
            }

            _count = initialCount;
            _tcsList = new List<TaskCompletionSource<object>>(_count);
        }

        public Task WaitAsync(CancellationToken token)
        {
            Task task;

            lock (_mutex)
            {
                // Example: with initialCount 1, the first call takes the permit and gets
                // Completed, leaving _count at 0, and a second call queues until Release.
                if (_count != 0)
                {
                    _count--;
                    task = Completed;
                }
                else if (token.IsCancellationRequested)
                {
                    task = Canceled;
                }
                else
                {
                    var tcs = new TaskCompletionSource<object>();

                    lock (_tcsList)
                    {
                        _tcsList.Add(tcs);
                    }

                    task = tcs.Task;

                    if (token.CanBeCanceled)
                    {
                        var registration = token.Register(() => TryCancel(task), useSynchronizationContext: false);

                        task.ContinueWith(_ => registration.Dispose(), CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
                    }
                }
            }

            return task;
        }

        public void Release()
        {
            TaskCompletionSource<object> tcs = null;

            // The locks are taken in the same order as in WaitAsync, _mutex then _tcsList, while
            // TryCancel takes only _tcsList.
            lock (_mutex)
            lock (_tcsList)
            {
                if (_tcsList.Count == 0)
                {
                    _count++;
                }
                else
                {
                    tcs = _tcsList[0];
                    _tcsList.RemoveAt(0);
                }
            }

            // The waiter is completed outside the locks because its continuations may run inline.
            if (tcs != null)
            {
                tcs.TrySetResult(null);
            }
        }

        private static Task GetCanceledTask()
        {
            var tcs = new TaskCompletionSource<object>();
            tcs.SetCanceled();

            return tcs.Task;
        }

        private void TryCancel(Task task)
        {
            TaskCompletionSource<object> tcs = null;

            lock (_tcsList)
            {
                // A waiter that Release has already handed a permit is no longer listed, so
                // canceling it then has no effect.
                for (var i = 0; i != _tcsList.Count; i++)
                {
                    if (_tcsList[i].Task == task)
                    {
                        tcs = _tcsList[i];
                        _tcsList.RemoveAt(i);
                        break;
                    }
                }
            }

            if (tcs != null)
            {
                tcs.TrySetCanceled();
            }
        }
    }
}
