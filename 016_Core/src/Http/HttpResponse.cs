/*
 * Holds the outcome of one request in one of three states, chosen by the constructor: canceled
 * (request only), successful (result, time and status), or failed (captured exception, time and
 * optional status). Callers either inspect the flags and use the Safe getters, or call GetResult
 * or EnsureSuccess to get the value or have the failure rethrown. ExceptionDispatchInfo keeps the
 * original stack trace when the exception is thrown again.
 */
using System;
using System.Net;
using System.Runtime.ExceptionServices;
using XLog.Formatters;

namespace Core.Http
{
    public class HttpResponse<T>
    {
        private readonly T _result;
        private readonly ExceptionDispatchInfo _exceptionInfo;

        public readonly HttpRequest Request;
        public readonly long ResponseTime;
        public readonly HttpStatusCode? StatusCode;
        public readonly bool IsSuccessful;
        public readonly bool IsCanceled;
        public readonly bool IsFailed;
        public readonly bool IsLocalException;

        public HttpResponse(HttpRequest request)
        {
            Request = request;
            // A ResponseTime of -1 means nothing was timed; a canceled response also counts as a
            // local exception.
            ResponseTime = -1;
            IsSuccessful = false;
            IsCanceled = true;
            IsFailed = false;
            IsLocalException = true;
        }

        public HttpResponse(HttpRequest request, T result, long responseTime, HttpStatusCode statusCode)
        {
            Request = request;
            _result = result;
            ResponseTime = responseTime;
            StatusCode = statusCode;
            IsSuccessful = true;
            IsCanceled = false;
            IsFailed = false;
        }

        public HttpResponse(HttpRequest request, Exception e, long responseTime, HttpStatusCode? statusCode = null)
        {
            Request = request;
            _exceptionInfo = ExceptionDispatchInfo.Capture(e);
            ResponseTime = responseTime;
            // A failure counts as local when there is no status code, or when the status is 404
            // and the machine reports no available network; in both cases StatusCode stays null.
            // For example, a 500 keeps StatusCode 500 with IsLocalException false.
            if (!statusCode.HasValue || (statusCode == HttpStatusCode.NotFound && !System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()))
            {
                IsLocalException = true;
            }
            else
            {
                StatusCode = statusCode;
            }
            IsSuccessful = false;
            IsCanceled = false;
            IsFailed = true;
        }

        public T GetResult()
        {
            EnsureSuccess();
            return _result;
        }

        public T GetResultSafe()
        {
            return _result;
        }

        public void EnsureSuccess()
        {
            // The canceled check must come before the rethrow, because a canceled response has no
            // captured exception.
            if (IsSuccessful) return;
            if (IsCanceled) throw new OperationCanceledException("HttpRequest canceled.");
            _exceptionInfo.Throw();
        }

        public string GetExceptionSafe()
        {
            if (_exceptionInfo == null) return string.Empty;
            return _exceptionInfo.SourceException.ToString();
        }

        public override string ToString()
        {
            int capacity;
            // The builder is rented from a pool and returned in finally together with its
            // capacity, so it goes back to the pool even if formatting throws.
            var sb = FixedStringBuilderPool.Get(out capacity);
            try
            {
                sb.AppendFormat("Uri: {0}", Request.Uri);
                sb.AppendLine();
                if (!string.IsNullOrEmpty(Request.Query))
                {
                    sb.AppendFormat("Form: {0}", Request.Query);
                    sb.AppendLine();
                }
                sb.Append("Response ");
                if (StatusCode.HasValue)
                    sb.AppendFormat("({0})", (int) StatusCode);
                sb.AppendLine(": ");

                // Result and exception are each printed when present. StatusCode above is cast to
                // int so it shows as a number, e.g. (404).
                if (_result != null) sb.AppendLine(_result.ToString());
                if (_exceptionInfo != null) sb.AppendLine("Exception --> " + _exceptionInfo.SourceException);
                return sb.ToString();
            }
            finally
            {
                FixedStringBuilderPool.Return(capacity, sb);
            }
        }
    }
}
