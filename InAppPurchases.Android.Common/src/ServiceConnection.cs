using System;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace InAppPurchases.Android.Common
{
    /// <summary>
    /// Connection to a bound service, exposing it as the interface that asInterface makes of its
    /// binder. GetService waits until the service is connected and fails when the bind failed.
    /// </summary>
    public class ServiceConnection<T> : Java.Lang.Object, IServiceConnection where T : class
    {
        private readonly Func<IBinder, T> _asInterface;
        private readonly object _lock = new object();
        private TaskCompletionSource<T> _service = NewServiceSource();
        private ServiceBindState _state;

        public ServiceConnection(Func<IBinder, T> asInterface)
        {
            _asInterface = asInterface;
        }

        public ServiceBindState State => _state;

        public Task<T> GetService()
        {
            lock (_lock)
                return _service.Task;
        }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            var connected = _asInterface(service);
            lock (_lock)
            {
                if (_service.Task.IsCompleted)
                    _service = NewServiceSource();
                _state = ServiceBindState.Connected;
                _service.SetResult(connected);
            }
        }

        /// <summary>
        /// The system keeps the binding and connects again when the service restarts, so later
        /// callers wait for that.
        /// </summary>
        public void OnServiceDisconnected(ComponentName name)
        {
            lock (_lock)
            {
                if (_service.Task.IsCompleted)
                    _service = NewServiceSource();
                _state = ServiceBindState.Connecting;
            }
        }

        internal void OnBindStarted()
        {
            lock (_lock)
                _state = ServiceBindState.Connecting;
        }

        internal void OnBindFailed(ServiceBindException e)
        {
            lock (_lock)
            {
                if (_service.Task.IsCompleted)
                    _service = NewServiceSource();
                _state = ServiceBindState.Disconnected;
                _service.SetException(e);
            }
        }

        private static TaskCompletionSource<T> NewServiceSource()
        {
            return new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        }
    }
}
