/*
 * Logs a timed dump of each HTTP request and its outcome. SendAsync times the inner call, records
 * any exception, awaits Trace, and only then returns the response or rethrows the exception, so
 * tracing happens on success and on failure alike. Trace writes a one-line Info summary plus a
 * Trace-level dump of the request line, content headers and body, the response time, and then the
 * status line, selected headers and body, or the exception text, or FAILED.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using XLog;

namespace Core.Http.Dev
{
    public class TracingHttpClientHandler : DelegatingHandler
    {
        private static readonly XLog.Logger Log = LogManager.Default.GetLogger("TracingHttpClientHandler");

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpResponseMessage response = null;
            ExceptionDispatchInfo exceptionDispatchInfo = null;
            var requestStopwatch = Stopwatch.StartNew();
            try
            {
                response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Warn($@"Unable to send request {request.RequestUri}", ex);
                // Capturing keeps the original stack trace for the later rethrow, so the trace can
                // be written before the caller sees the exception.
                exceptionDispatchInfo = ExceptionDispatchInfo.Capture(ex);
            }
            // The time is read before tracing, so it excludes the cost of reading bodies for the
            // log.
            var responseTime = requestStopwatch.ElapsedMilliseconds;

            await Trace(request, response, exceptionDispatchInfo?.SourceException, responseTime).ConfigureAwait(false);

            //Rethrow exception after tracing
            exceptionDispatchInfo?.Throw();
            return response;
        }

        private async Task Trace(HttpRequestMessage request, HttpResponseMessage response, Exception ex, long responseTime)
        {
            Log.Info($@"Trace request {request.RequestUri}. Response time: {responseTime}");
            // Any failure while building the dump is logged as a warning and swallowed, so the
            // caller's result or exception stays the same.
            try
            {
                var sb = new StringBuilder();

                //request
                sb.Append("REQUEST:");
                sb.AppendLine();
                sb.AppendFormat("{0} {1} HTTP/{2}", request.Method, request.RequestUri, request.Version);

                if (request.Content != null)
                {
                    //content headers
                    sb.AppendLine();
                    sb.AppendFormat("Content-Type: {0}", request.Content.Headers.ContentType);
                    sb.AppendLine();
                    sb.AppendFormat("Content-Length: {0}", request.Content.Headers.ContentLength);
                    // A null ContentLength compares false with 0, so only a known positive length
                    // adds the body.
                    if (request.Content.Headers.ContentLength > 0)
                    {
                        sb.AppendLine();
                        sb.AppendLine();
                        sb.Append(await request.Content.ReadAsStringAsync());
                    }
                }
                sb.AppendLine();
                //response
                sb.AppendLine();
                sb.AppendFormat("RESPONSE TIME: {0}ms", responseTime);
                sb.AppendLine();
                sb.AppendLine();
                sb.Append("RESPONSE:");
                sb.AppendLine();

                if (response != null)
                {
                    // The status is written as number and name, for example 404 NotFound.
                    sb.AppendFormat("HTTP/{0} {1} {2}", response.Version, (int)response.StatusCode, response.StatusCode);
                    sb.AppendLine();
                    //response headers
                    sb.AppendFormat("Server: {0}", response.Headers.Server);
                    sb.AppendLine();
                    sb.AppendFormat("Date: {0}", response.Headers.Date);
                    sb.AppendLine();

                    //content headers
                    sb.AppendFormat("Content-Length: {0}", response.Content.Headers.ContentLength);
                    if (response.Content.Headers.ContentLength > 0)
                    {
                        sb.AppendLine();
                        sb.AppendLine();
                        sb.Append(await response.Content.ReadAsStringAsync());
                    }
                }
                else if (ex != null)
                {
                    sb.AppendLine($"{ex}");
                }
                else
                {
                    // FAILED covers the case where the inner handler returned null without
                    // throwing.
                    sb.AppendLine("FAILED");
                }

                Log.Trace($@"{Environment.NewLine}{sb}{Environment.NewLine}");
            }
            catch (Exception traceException)
            {
                Log.Warn($@"Unable to trace request {request.RequestUri}", traceException);
            }
        }
    }
}
