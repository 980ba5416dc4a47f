/*
 * Exception for a server error reply, carrying the request URI and the numeric error code. The
 * message-only constructors leave ErrorCode at 0.
 */
using System;
using Core;

namespace BRITEVEX.Shared.API.Infra
{
    public class ApiResponseException : AppException
    {
        public readonly string Uri;
        public readonly long ErrorCode;

        public ApiResponseException(string message) : base(message)
        {
        }

        public ApiResponseException(string message, string uri) : base(message)
        {
            Uri = uri;
        }

        public ApiResponseException(string uri, long errorCode) : base("Server returned following error code: " + errorCode)
        {
            Uri = uri;
            ErrorCode = errorCode;
        }

        public ApiResponseException(string message, Exception inner, string uri, long errorCode) : base(message, inner)
        {
            Uri = uri;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Throws the exception built by the first pair whose Code equals ErrorCode, and returns
        /// normally when none match. For example, ErrorCode -16 with a pair for -16 that builds a
        /// ServerUnderMaintenanceException throws that exception.
        /// </summary>
        public void TryWrap(params ExPair[] exPairs)
        {
            foreach (var exPair in exPairs)
            {
                if (exPair.Code == ErrorCode)
                {
                    throw exPair.ExceptionFunc(this);
                }
            }
        }
    }
}
