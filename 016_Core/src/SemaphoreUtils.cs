/*
 * Lets a SemaphoreSlim be held by a using block: Lock and LockAsync wait for one slot and return a
 * struct whose Dispose releases it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Core
{
    public static class SemaphoreUtils
    {
        public struct SemaphoreReleaseDisposable : IDisposable
        {
            private readonly SemaphoreSlim _semaphore;

            public SemaphoreReleaseDisposable(SemaphoreSlim semaphore)
            {
                _semaphore = semaphore;
            }

            /// <summary>
            /// Releases once per call, so dispose each returned value exactly once; disposing a
            /// copy as well releases an extra slot.
            /// </summary>
            public void Dispose()
            {
                _semaphore.Release();
            }
        }

        public static async Task<SemaphoreReleaseDisposable> LockAsync(this SemaphoreSlim semaphore,
                                                                       CancellationToken cancellationToken = default(CancellationToken))
        {
            // If the wait is cancelled, WaitAsync throws and nothing is returned, so there is
            // nothing to release.
            await semaphore.WaitAsync(cancellationToken);
            return new SemaphoreReleaseDisposable(semaphore);
        }

        public static SemaphoreReleaseDisposable Lock(this SemaphoreSlim semaphore)
        {
            semaphore.Wait();
            return new SemaphoreReleaseDisposable(semaphore);
        }
    }
}
