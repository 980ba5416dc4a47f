/*
 * Limits concurrent requests with an async semaphore when enabled, and counts in-flight requests
 * either way. Each AcquireRequestLock result is a disposable whose disposal decrements the count
 * and, when enabled, releases the semaphore slot.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core.Utils;
using Nito.AsyncEx;

namespace Core.Http
{
    public class HttpThrottler
    {
        /// <summary>
        /// A disabled instance that never waits and only counts requests.
        /// </summary>
        public static readonly HttpThrottler NullThrottler = new HttpThrottler();

        private readonly bool _enabled;

        private readonly AsyncSemaphore _semaphore;

        private int _requestsOnAir;

        public int RequestsOnAir => this._requestsOnAir;

        private readonly IDisposable NullDisposable;

        public HttpThrottler(bool enabled = false, int maxCount = 1)
        {
            this._enabled = enabled;
            this._semaphore = new AsyncSemaphore(maxCount);
            // When disabled, every acquisition returns this one shared object, whose action only
            // decrements the counter.
            this.NullDisposable = new Disposable(() => Interlocked.Decrement(ref _requestsOnAir));
        }

        public Task<IDisposable> AcquireRequestLock(CancellationToken token = default(CancellationToken))
        {
            if (this._enabled) return this.AquireRequestLockInternal(token);

            Interlocked.Increment(ref _requestsOnAir);
            return Task.FromResult<IDisposable>(this.NullDisposable);
        }

        private async Task<IDisposable> AquireRequestLockInternal(
          CancellationToken token)
        {
            bool acquired = false;
            try
            {
                // A cancellation exception from the wait is swallowed here so the check below can
                // decide what to do.
                await this._semaphore.WaitAsync(token);
                acquired = true;
            }
            catch (OperationCanceledException)
            { }
            // Cancellation is checked again after the wait, so a slot acquired just as the token
            // fires is released and the call still throws.
            if (token.IsCancellationRequested)
            {
                if (acquired) this._semaphore.Release();
                throw new OperationCanceledException();
            }
            Interlocked.Increment(ref _requestsOnAir);
            return new Disposable(() =>
            {
                Interlocked.Decrement(ref _requestsOnAir);
                this._semaphore.Release();
            });
        }
    }
}
