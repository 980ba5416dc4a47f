/*
 * Exception for billing errors, carrying a message and optionally the exception that caused it.
 */
using System;

namespace InAppPurchases.GooglePlay
{
    public class BillingException : Exception
    {
        public BillingException(string message) : base(message)
        {
        }

        public BillingException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
