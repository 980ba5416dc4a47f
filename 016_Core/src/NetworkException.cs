/*
 * Application exception for a failed network request, carrying the request URI and, when known,
 * the HTTP status code.
 */
using System;
using System.Net;

namespace Core
{
    public class NetworkException : AppException
    {
        public readonly string RequestUri;
        /// <summary>
        /// Null when no HTTP status is known; the constructors without a status argument pass null
        /// to the fuller ones.
        /// </summary>
        public readonly HttpStatusCode? StatusCode;

        public NetworkException(string message, string requestUri)
            : this(message, requestUri, null)
        {
            RequestUri = requestUri;
        }

        public NetworkException(string message, string requestUri, HttpStatusCode? statusCode)
            : base(message)
        {
            RequestUri = requestUri;
            StatusCode = statusCode;
        }

        public NetworkException(string message, Exception inner, string requestUri)
            : this(message, inner, requestUri, null)
        {
            RequestUri = requestUri;
        }

        public NetworkException(string message, Exception inner, string requestUri, HttpStatusCode? statusCode)
            : base(message, inner)
        {
            RequestUri = requestUri;
            StatusCode = statusCode;
        }
    }
}
