/*
 * Network exception for requests that got no response. The short constructors leave RequestUri
 * empty and mark the failure as local; the full one lets the caller set URI, locality and status
 * code.
 */
using System;
using System.Net;

namespace Core
{
    public class NoResponseException : NetworkException
    {
        public readonly bool IsLocal;

        public NoResponseException(string message)
            : base(message, string.Empty)
        {
            IsLocal = true;
        }

        public NoResponseException(string message, Exception inner)
            : base(message, inner, string.Empty)
        {
            IsLocal = true;
        }

        public NoResponseException(string message, Exception inner, string requestUri, bool isLocal, HttpStatusCode? statusCode)
            : base(message, inner, requestUri, statusCode)
        {
            IsLocal = isLocal;
        }
    }
}
