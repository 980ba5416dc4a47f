/*
 * Runs an operation under a CancellationToken and turns cancellation into a cancelled
 * OperationResult instead of an exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Utils
{
    public static class AsyncOps
    {
        public static Task<OperationResult<T>> TryOnBackgroundThread<T>(Func<T> func, CancellationToken cancellation)
        {
            // The token is not passed to Task.Run, so func is never interrupted; the token only
            // decides how the outcome is reported.
            return Try(() => Task.Run(func), cancellation);
        }

        public static async Task<OperationResult<T>> Try<T>(Func<Task<T>> func, CancellationToken cancellation)
        {
            // Already cancelled: func is not called at all.
            if (cancellation.IsCancellationRequested)
                return new OperationResult<T>();
            try
            {
                var result = await func();
                return new OperationResult<T>(result);
            }
            catch
            {
                // Any exception, not only OperationCanceledException, becomes a cancelled result
                // once cancellation was requested; otherwise it is rethrown unchanged.
                if (cancellation.IsCancellationRequested)
                    return new OperationResult<T>();
                throw;
            }
        }

        public static OperationResult<T> Try<T>(Func<T> func, CancellationToken cancellation)
        {
            if (cancellation.IsCancellationRequested)
                return new OperationResult<T>();
            try
            {
                return new OperationResult<T>(func());
            }
            catch
            {
                if (cancellation.IsCancellationRequested)
                    return new OperationResult<T>();
                throw;
            }
        }
    }
}
