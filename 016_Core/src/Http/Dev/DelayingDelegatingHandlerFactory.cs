/*
 * Creates the handler placed in front of an inner HTTP handler: one that slows every response when
 * Delay is true, otherwise a plain pass-through. Delay is read on each Create call, so changing it
 * affects only handlers created afterwards.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Http.Dev
{
    public class DelayingDelegatingHandlerFactory : IDelegatingHandlerFactory
    {
        public bool Delay;
        public DelegatingHandler Create(HttpMessageHandler innerHandler)
        {
            if (Delay)
            {
                return new HttpClientHandlerWithDelay(innerHandler, 5);
            }
            return new NullDelegatingHandler(innerHandler);
        }

        private class HttpClientHandlerWithDelay : DelegatingHandler
        {
            private readonly int _slowDownTimes;

            public HttpClientHandlerWithDelay(HttpMessageHandler innerHandler, int slowDownTimes = 5)
                : base(innerHandler)
            {
                _slowDownTimes = slowDownTimes;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var sw = System.Diagnostics.Stopwatch.StartNew();
                var result = await base.SendAsync(request, cancellationToken);
                sw.Stop();

                // Waits five times the measured round trip after the response arrives: a 200 ms
                // request is held another 1000 ms, about 1200 ms in total.
                await Task.Delay((int)sw.ElapsedMilliseconds * _slowDownTimes, cancellationToken);

                return result;
            }
        }
    }
}
