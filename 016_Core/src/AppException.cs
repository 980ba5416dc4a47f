/*
 * Base exception type for the application, built from a message and optionally the inner exception
 * that caused it.
 */
using System;

namespace Core
{
    public class AppException : Exception
    {
        public AppException(string message) : base(message)
        {
        }

        public AppException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
