using System;
using Android.Content;

namespace InAppPurchases.Android.Common
{
    public static class ContextExtensions
    {
        /// <summary>
        /// Binds to the service that answers action in package. Throws ServiceBindException when the
        /// system refuses the bind; the connection's GetService then fails the same way.
        /// </summary>
        public static void BindService<T>(this Context context, string action, string package, Bind flags, ServiceConnection<T> connection)
            where T : class
        {
            var intent = new Intent(action);
            intent.SetPackage(package);
            connection.OnBindStarted();

            bool bound;
            try
            {
                bound = context.BindService(intent, connection, flags);
            }
            catch (Exception e)
            {
                var exception = new ServiceBindException($"Bind to service '{action}' in package '{package}' failed.", e);
                connection.OnBindFailed(exception);
                throw exception;
            }

            if (!bound)
            {
                var exception = new ServiceBindException($"No service '{action}' in package '{package}' to bind to.");
                connection.OnBindFailed(exception);
                throw exception;
            }
        }
    }
}
