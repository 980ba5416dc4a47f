using System;

namespace Communicator.Core
{
    /// <summary>
    /// Class which should be implemented by all listeners for communication with Evtero Player.
    /// </summary>
    public abstract class CommunicatorListenerBase:IDisposable
    {
        /// <summary>
        /// Retry delay in milliseconds and attempt count used when a listener's bind fails; both
        /// can be overridden per instance.
        /// </summary>
        private const int DefaultBindRetryTimeout = 2000;
        private const int DefaultBindRetryCount = 10;


        public int BindRetryTimeout { get; set; }

        public int BindRetryCount { get; set; }
        public abstract void Run();

        /// <summary>
        /// Initialised to an empty handler so raising the event never needs a null check.
        /// </summary>
        public event Action<Exception> ErrorOccured = _ => { };




        protected CommunicatorListenerBase()
        {
            BindRetryCount = DefaultBindRetryCount;
            BindRetryTimeout = DefaultBindRetryTimeout;
        }

        /// <summary>
        /// Disposes of the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected abstract void Dispose(bool disposing);

        protected void OnErrorOccured(Exception e)
        {

            ErrorOccured(e);
        }
    }

}
