/*
 * Connectivity failure; the string constructor uses its statusCode argument as the exception
 * message.
 */
using System;

namespace Facebook.Common.Exceptions
{
    public class FacebookNoInternetException : FacebookException
    {
        public FacebookNoInternetException(string statusCode) : base(statusCode)
        {
        }

        public FacebookNoInternetException(Exception ex) : base(ex)
        {
        }
    }
}
