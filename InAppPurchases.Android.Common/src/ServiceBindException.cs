using System;

namespace InAppPurchases.Android.Common
{
    /// <summary>
    /// Thrown when the system finds no service for the bind intent or refuses the bind.
    /// </summary>
    public class ServiceBindException : Exception
    {
        public ServiceBindException(string message) : base(message)
        {
        }

        public ServiceBindException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
