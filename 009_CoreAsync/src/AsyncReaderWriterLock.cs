/*
 * Grants shared reader access or exclusive writer access through tasks that resolve to an
 * IDisposable, and disposing it releases that access. _locksHeld holds the state: 0 when free, a
 * positive count of readers, or -1 for a writer. A request that cannot be granted waits in a FIFO
 * list. Each release calls GetWaiters under _mutex to pick and admit the next waiters, then
 * completes their tasks after leaving the lock. A waiting writer blocks new readers, and a request
 * whose token is canceled is removed from its list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Async
{
    public sealed class AsyncReaderWriterLock
    {
        private static Task<IDisposable> GetCanceledTask()
        {
            var tcs = new TaskCompletionSource<IDisposable>();
            tcs.SetCanceled();

            return tcs.Task;
        }

        /// <summary>
        /// A shared task that is already canceled, returned when a request's token is canceled
        /// before the request would have to wait.
        /// </summary>
        public static readonly Task<IDisposable> Canceled = GetCanceledTask();

        private readonly object _mutex = new object();
        private readonly List<TaskCompletionSource<IDisposable>> _writerQueue;
        private readonly List<TaskCompletionSource<IDisposable>> _readerQueue;
        private int _locksHeld;

        public AsyncReaderWriterLock()
        {
            _writerQueue = new List<TaskCompletionSource<IDisposable>>();
            _readerQueue = new List<TaskCompletionSource<IDisposable>>();
        }

        public Task<IDisposable> ReaderLockAsync(CancellationToken token = default(CancellationToken))
        {
            lock (_mutex)
            {
                // New readers enter only while no writer holds the lock and none is queued, so
                // later readers do not pass a waiting writer.
                if (_locksHeld >= 0 && _writerQueue.Count == 0)
                {
                    _locksHeld++;

                    return Task.FromResult<IDisposable>(new Disposable(ReleaseReaderLock));
                }
                else
                {
                    return token.IsCancellationRequested ? Canceled : Enqueue(_readerQueue, token);
                }
            }
        }

        public Task<IDisposable> WriterLockAsync(CancellationToken token = default(CancellationToken))
        {
            Task<IDisposable> task;

            lock (_mutex)
            {
                if (_locksHeld == 0)
                {
                    _locksHeld = -1;

                    task = Task.FromResult<IDisposable>(new Disposable(ReleaseWriterLock));
                }
                else
                {
                    task = token.IsCancellationRequested ? Canceled : Enqueue(_writerQueue, token);
                }
            }

            // If this writer request ends canceled, readers queued behind it may now be
            // admissible, so GetWaiters runs again.
            ReleaseWaitersWhenCanceled(task);

            return task;
        }

        private void ReleaseReaderLock()
        {
            Tuple<List<TaskCompletionSource<IDisposable>>, Action> tuple;

            lock (_mutex)
            {
                _locksHeld--;

                tuple = GetWaiters();
            }

            // Tasks are completed after leaving _mutex because SetResult can run awaiting
            // continuations inline, and those should not run while the mutex is held.
            foreach (var tcs in tuple.Item1)
            {
                tcs.SetResult(new Disposable(tuple.Item2));
            }
        }

        private void ReleaseWriterLock()
        {
            Tuple<List<TaskCompletionSource<IDisposable>>, Action> tuple;

            lock (_mutex)
            {
                // A writer is the only holder, so its release always returns the state to free.
                _locksHeld = 0;

                tuple = GetWaiters();
            }

            foreach (var tcs in tuple.Item1)
            {
                tcs.SetResult(new Disposable(tuple.Item2));
            }
        }

        private void ReleaseWaitersWhenCanceled(Task task)
        {
            task.ContinueWith(_ =>
            {
                Tuple<List<TaskCompletionSource<IDisposable>>, Action> tuple;

                lock (_mutex)
                {
                    tuple = GetWaiters();
                }

                foreach (var tcs in tuple.Item1)
                {
                    tcs.SetResult(new Disposable(tuple.Item2));
                }
            },
            CancellationToken.None,
            TaskContinuationOptions.OnlyOnCanceled | TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously,
            TaskScheduler.Default);
        }

        private Tuple<List<TaskCompletionSource<IDisposable>>, Action> GetWaiters()
        {
            var list = new List<TaskCompletionSource<IDisposable>>();

            // Nothing is admitted while a writer holds the lock, or while readers hold it and a
            // writer waits. The returned list is then empty, so callers complete nothing.
            if (_locksHeld < 0 || (_locksHeld > 0 && _writerQueue.Count > 0))
            {
                return new Tuple<List<TaskCompletionSource<IDisposable>>, Action>(list, ReleaseReaderLock);
            }

            // Reaching this point with writers queued means _locksHeld is 0, so the oldest writer
            // gets exclusive access.
            if (_writerQueue.Count > 0)
            {
                lock (_writerQueue)
                {
                    if (_writerQueue.Count > 0)
                    {
                        var tcs = _writerQueue[0];
                        _writerQueue.RemoveAt(0);
                        list.Add(tcs);
                    }
                }

                if (list.Count > 0)
                {
                    _locksHeld = -1;

                    return new Tuple<List<TaskCompletionSource<IDisposable>>, Action>(list, ReleaseWriterLock);
                }
            }

            // With no writer waiting, every queued reader is admitted at once. For example, three
            // waiters with _locksHeld at 0 leave it at 3, and each gets a handle that calls
            // ReleaseReaderLock.
            while (_readerQueue.Count > 0)
            {
                lock (_readerQueue)
                {
                    if (_readerQueue.Count == 0)
                    {
                        break;
                    }

                    var tcs = _readerQueue[0];
                    _readerQueue.RemoveAt(0);
                    list.Add(tcs);
                }

                _locksHeld++;

            }

            return new Tuple<List<TaskCompletionSource<IDisposable>>, Action>(list, ReleaseReaderLock);
        }

        private static Task<IDisposable> Enqueue(List<TaskCompletionSource<IDisposable>> list, CancellationToken token)
        {
            var tcs = new TaskCompletionSource<IDisposable>();

            // The list is locked on its own because TryCancel runs from the token callback without
            // holding _mutex.
            lock (list)
            {
                list.Add(tcs);
            }

            var task = tcs.Task;

            if (token.CanBeCanceled)
            {
                var registration = token.Register(() => TryCancel(list, task), useSynchronizationContext: false);

                // The token registration is disposed once the task finishes by any path.
                task.ContinueWith(_ => registration.Dispose(), CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
            }

            return task;
        }

        private static void TryCancel(List<TaskCompletionSource<IDisposable>> list, Task<IDisposable> task)
        {
            TaskCompletionSource<IDisposable> tcs = null;

            lock (list)
            {
                // If GetWaiters has already dequeued this waiter, it is not found and its grant
                // stands. Otherwise it is removed and its task is canceled.
                for (var i = 0; i != list.Count; i++)
                {
                    if (list[i].Task == task)
                    {
                        tcs = list[i];
                        list.RemoveAt(i);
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
