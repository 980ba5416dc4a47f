using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evtero.Ext
{
    public static class TaskUtils
    {
        public static readonly Task CompletedTask = Task.CompletedTask;

        /// <summary>
        /// The token only keeps the function from starting; once started it runs to its end.
        /// </summary>
        public static Task<T> Run<T>(this Func<T> function, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Run(function, cancellationToken);
        }

        public static Task Run(Func<Task> function, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Run(function, cancellationToken);
        }

        public static Task Run(Action action, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Run(action, cancellationToken);
        }

        /// <summary>
        /// Runs the work on a thread of its own instead of the pool, for long jobs.
        /// </summary>
        public static Task RunLong(Action action, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Factory.StartNew(action, cancellationToken, TaskCreationOptions.LongRunning | TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);
        }

        public static Task RunLongAsync(Func<Task> function, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Factory.StartNew(function, cancellationToken, TaskCreationOptions.LongRunning | TaskCreationOptions.DenyChildAttach, TaskScheduler.Default).Unwrap();
        }

        /// <summary>
        /// Completes the first time the event is raised, canceled when the token is; the handler
        /// is removed either way.
        /// </summary>
        public static Task FromEvent(Action<Action> addHandler, Action<Action> removeHandler, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Task.FromCanceled(cancellationToken);
            }

            var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var registration = default(CancellationTokenRegistration);
            Action handler = null;
            var detach = Once(() =>
            {
                removeHandler(handler);
                registration.Dispose();
            });
            handler = () =>
            {
                detach();
                completion.TrySetResult(true);
            };
            addHandler(handler);
            registration = cancellationToken.Register(() =>
            {
                detach();
                completion.TrySetCanceled(cancellationToken);
            });
            return completion.Task;
        }

        /// <summary>
        /// Completes with the argument of the first raise of the event, canceled when the token is;
        /// the handler is removed either way.
        /// </summary>
        public static Task<T> FromEvent<T>(Action<Action<T>> addHandler, Action<Action<T>> removeHandler, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Task.FromCanceled<T>(cancellationToken);
            }

            var completion = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            var registration = default(CancellationTokenRegistration);
            Action<T> handler = null;
            var detach = Once(() =>
            {
                removeHandler(handler);
                registration.Dispose();
            });
            handler = value =>
            {
                detach();
                completion.TrySetResult(value);
            };
            addHandler(handler);
            registration = cancellationToken.Register(() =>
            {
                detach();
                completion.TrySetCanceled(cancellationToken);
            });
            return completion.Task;
        }

        private static Action Once(Action action)
        {
            var done = 0;
            return () =>
            {
                if (Interlocked.Exchange(ref done, 1) == 0)
                {
                    action();
                }
            };
        }

        /// <summary>
        /// Starts tasks on the environment's thread.
        /// </summary>
        public static TaskFactory GetFactory(this IThreadEnvironment environment)
        {
            return new TaskFactory(CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskContinuationOptions.None, environment.TaskScheduler);
        }
    }
}
