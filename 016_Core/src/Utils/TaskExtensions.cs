/*
 * Adds helpers that wait on, wrap, cancel or time-limit tasks; none of them stops the underlying
 * task itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Utils
{
    public static class TaskExtensions
    {
        public static void WaitSafe(this Task task)
        {
            // WhenAny completes normally even when the task faults or is canceled, so this blocks
            // until the task ends without rethrowing its exception.
            Task.WhenAny(task).Wait();
        }

        public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            // The continuation is canceled as soon as the token fires, which makes this await
            // throw. Otherwise it finishes with the task, and the next await yields the task's
            // result or exception.
            await task.ContinueWith(_ => { }, cancellationToken, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
            return await task;
        }

        public static async Task<OperationResult<T>> AsOperationResult<T>(this Task<T> task)
        {
            return new OperationResult<T>(await task);
        }

        public static async Task<T> WithTimeout<T>(this Task<T> task, TimeSpan timeout, CancellationToken token)
        {
            if (timeout <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(timeout), "Can't be zero or less");
            }

            CancellationTokenSource cancellationSource = new CancellationTokenSource();
            // The private source lets the delay be canceled once the task wins, while the link
            // also ends the delay when the caller's token fires.
            CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationSource.Token, token);
            CancellationToken waitToken = linkedSource.Token;

            var delayTask = Task.Delay(timeout, waitToken);

            Task completeTask = await Task.WhenAny(task, delayTask);

            if (completeTask == task)
            {
                cancellationSource.Cancel();
                linkedSource.Dispose();
                cancellationSource.Dispose();

                // Caller cancellation wins: default(T) is returned even when the task finished
                // first.
                if (token.IsCancellationRequested)
                {
                    return default(T);
                }

                return await task;
            }

            linkedSource.Dispose();
            cancellationSource.Dispose();

            // Here the delay ended, either because the timeout elapsed or because the caller's
            // token fired; only the elapsed case throws TimeoutException.
            if (token.IsCancellationRequested)
            {
                return default(T);
            }

            throw new TimeoutException();
        }

        public static async Task<T> WithSafeCancellation<T>(this Task<T> task, CancellationToken token, T cancelValue = default(T))
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            // If the token is already canceled, the callback runs during Register, so the result
            // is cancelValue unless the task has already completed.
            using (token.Register(() => tcs.SetResult(true)))
            {
                await Task.WhenAny(task, tcs.Task);

                if (task.IsCompleted)
                {
                    return await task;
                }

                return cancelValue;
            }
        }
    }
}
