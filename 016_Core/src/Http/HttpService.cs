/*
 * Sends GET, POST and PUT requests and wraps every completed send, failure or cancellation in an
 * HttpResponse instead of throwing. The public overloads build an HttpRequest and pick a body
 * reader for string, bytes or stream. GetResponse links the caller's token with the service's
 * dispose token and picks the client call by method. Execute checks for disposal, takes a
 * throttler lock, times the send and read, and turns exceptions into failed responses. SendAsync
 * gets a new client from the supplied factory for each request, lets the caller configure it, and
 * disposes the client and the request content once the send completes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using XLog;

namespace Core.Http
{
    public class HttpService : IDisposable
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("HttpService", null);

        private readonly Func<HttpClient> _createClient;

        private readonly HttpThrottler _throttler;

        private readonly CancellationTokenSource _cts;

        private readonly CancellationToken _disposeToken;

        /// <summary>
        /// Static and incremented atomically, so request numbers in the logs are unique across all
        /// service instances.
        /// </summary>
        private static int _requestCounter;

        public HttpService(
          Func<HttpClient> createClient, HttpThrottler throttler)
        {
            this._createClient = createClient;
            this._throttler = throttler;
            this._cts = new CancellationTokenSource();
            this._disposeToken = this._cts.Token;
        }

        public void Dispose()
        {
            this._cts.Cancel();
        }

        public Task<HttpResponse<string>> GetStringResponse(
          HttpMethod method,
          string uri,
          object request = null,
          RequestPlacement requestPlacement = RequestPlacement.WebForms,
          CancellationToken cancellationToken = new CancellationToken(),
          Action<HttpClient> configureClient = null)
        {
            // No custom query builder is passed, so form bodies use UriQueryBuilder's default
            // encoding.
            return this.GetStringResponse(new HttpRequest(method, uri, request, requestPlacement), cancellationToken, configureClient);
        }

        public Task<HttpResponse<string>> GetStringResponse(
          HttpRequest request,
          CancellationToken token = new CancellationToken(),
          Action<HttpClient> action = null)
        {
            // The whole body is read as text; like every reader here, it runs only after the
            // status check has passed.
            return this.GetResponse<string>(request, r => r.Content.ReadAsStringAsync(), token, action);
        }

        public Task<HttpResponse<byte[]>> GetByteArrayResponse(
          HttpMethod method,
          string uri,
          object request = null,
          RequestPlacement requestPlacement = RequestPlacement.WebForms,
          CancellationToken token = new CancellationToken(),
          Action<HttpClient> configureClient = null)
        {
            return this.GetByteArrayResponse(new HttpRequest(method, uri, request, requestPlacement), token, configureClient);
        }

        public Task<HttpResponse<byte[]>> GetByteArrayResponse(
          HttpRequest request,
          CancellationToken token = new CancellationToken(),
          Action<HttpClient> configureClient = null)
        {
            return this.GetResponse<byte[]>(request, r => r.Content.ReadAsByteArrayAsync(), token, configureClient);
        }

        public Task<HttpResponse<Stream>> GetStreamResponse(
          HttpMethod method,
          string uri,
          object request = null,
          RequestPlacement requestPlacement = RequestPlacement.WebForms,
          CancellationToken token = new CancellationToken(),
          Action<HttpClient> configureClient = null)
        {
            return this.GetStreamResponse(new HttpRequest(method, uri, request, requestPlacement), token, configureClient);
        }

        public Task<HttpResponse<Stream>> GetStreamResponse(
          HttpRequest request,
          CancellationToken token = new CancellationToken(),
          Action<HttpClient> configureClient = null)
        {
            return this.GetResponse<Stream>(request, r => r.Content.ReadAsStreamAsync(), token, configureClient);
        }

        private async Task<HttpResponse<T>> GetResponse<T>(
          HttpRequest request,
          Func<HttpResponseMessage, Task<T>> read,
          CancellationToken token = new CancellationToken(),
          Action<HttpClient> configureClient = null)
        {
            // The linked source fires when either the service is disposed or the caller's token is
            // canceled. Every branch awaits inside this using, so the token stays valid for the
            // whole send.
            using (CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(this._disposeToken, token))
            {
                // Any method other than GET, POST or PUT throws NotSupportedException through the
                // returned task rather than producing a response.
                switch (request.Method)
                {
                    case HttpMethod.Get:
                        // GET sends no body; the content argument is ignored here, and for GET it
                        // is null anyway.
                        return await this.Execute<T>(request, r => this.SendAsync(request, (c, content) => c.GetAsync(request.Uri, cts.Token), configureClient), read);
                    case HttpMethod.Post:
                        return await this.Execute<T>(request, r => this.SendAsync(request, (c, content) => c.PostAsync(request.Uri, content, cts.Token), configureClient), read);
                    case HttpMethod.Put:
                        return await this.Execute<T>(request, r => this.SendAsync(request, (c, content) => c.PutAsync(request.Uri, content, cts.Token), configureClient), read);
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        private async Task<HttpResponseMessage> SendAsync(
          HttpRequest request,
          Func<HttpClient, HttpContent, Task<HttpResponseMessage>> sendTask,
          Action<HttpClient> configureClient = null)
        {
            // The client is disposed as soon as the response message arrives, before Execute reads
            // the body.
            using (HttpClient client = this._createClient())
            {
                // Per-request configuration, such as headers, applies only to this one client
                // instance.
                if (configureClient != null) configureClient(client);
                using (HttpContent content = request.GetContent())
                    return await sendTask(client, content).ConfigureAwait(false);
            }
        }

        private async Task<HttpResponse<T>> Execute<T>(
          HttpRequest request,
          Func<HttpRequest, Task<HttpResponseMessage>> execute,
          Func<HttpResponseMessage, Task<T>> read)
        {
            // After Dispose, requests return a canceled response without touching the throttler.
            if (this._disposeToken.IsCancellationRequested) return new HttpResponse<T>(request);

            IDisposable throttlerLock;
            try
            {
                // Only the dispose token is passed, so the caller's token cannot abort the wait
                // for a throttler slot.
                throttlerLock = await _throttler.AcquireRequestLock(_disposeToken);
            }
            catch (OperationCanceledException)
            {
                return new HttpResponse<T>(request);
            }
            // The lock is released when this block exits, after the body has been read, so one
            // slot covers the whole send and read.
            using (throttlerLock)
            {
                int currentRequestNumber = Interlocked.Increment(ref _requestCounter);

                Log.Debug(string.Format("HTTP Request #{0} sending...", currentRequestNumber));
                Stopwatch requestStopwatch = Stopwatch.StartNew();
                HttpResponseMessage response;
                try
                {
                    // Transport errors, timeouts and cancellations end up here. They become failed
                    // responses with no status code, which HttpResponse marks as local.
                    response = await execute(request).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    Log.Error(string.Format("HTTP request <?#{0} ?>@{1} failed after <?{2}?>ms", currentRequestNumber, request.Uri, requestStopwatch.ElapsedMilliseconds), e);
                    return new HttpResponse<T>(request, e, requestStopwatch.ElapsedMilliseconds);
                }
                try
                {
                    // A non-success status throws here and is reported with that status. A failure
                    // while reading the body is reported the same way, carrying the success status
                    // code.
                    response.EnsureSuccessStatusCode();
                    Log.Debug(string.Format("HTTP Request #{0} response read in {1}ms", currentRequestNumber, requestStopwatch.ElapsedMilliseconds));
                    T result = await read(response).ConfigureAwait(false);
                    return new HttpResponse<T>(request, result, requestStopwatch.ElapsedMilliseconds, response.StatusCode);
                }
                catch (Exception e)
                {
                    Log.Error(string.Format("HTTP request <?#{0} ?>@{1} failed status code check. Duration <?{2}?>ms", currentRequestNumber, request.Uri, requestStopwatch.ElapsedMilliseconds), e);
                    return new HttpResponse<T>(request, e, requestStopwatch.ElapsedMilliseconds, response.StatusCode);
                }
            }
        }
    }
}
