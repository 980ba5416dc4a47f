/*
 * Limits how many asynchronous operations run at once to dop, using an async semaphore. For
 * example, with dop 2 a third call waits until one of the first two finishes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace Core.Utils
{
    public class TaskQueuer
    {
        private readonly AsyncSemaphore _semaphoreSlim;

        public TaskQueuer(int dop)
        {
            _semaphoreSlim = new AsyncSemaphore(dop);
        }

        public async Task<T> PerformInQueue<T>(Func<Task<T>> func, 
            CancellationToken cancellationToken = default(CancellationToken), 
            T cancellationResult = null)
            where T : class
        {
            try
            {
                // Cancellation while waiting returns cancellationResult before a slot is taken,
                // which is why Release sits only in the second try.
                await _semaphoreSlim.WaitAsync(cancellationToken);
            }
            catch (OperationCanceledException)
            {
                return cancellationResult;
            }

            try
            {
                // An OperationCanceledException from func also maps to cancellationResult; other
                // exceptions propagate after the slot is released.
                return await func();
            }
            catch (OperationCanceledException)
            {
                return cancellationResult;
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        public async Task PerformInQueue(Func<Task> func, CancellationToken cancellationToken = new CancellationToken())
        {
            try
            {
                await _semaphoreSlim.WaitAsync(cancellationToken);

            }
            catch(OperationCanceledException)
            {
                return;
            }
            try
            {
                await func();
                return;
            }
            catch(OperationCanceledException)
            {
                return;
            }
            finally
            {
                _semaphoreSlim.Release();
            }

        }
    }
}
