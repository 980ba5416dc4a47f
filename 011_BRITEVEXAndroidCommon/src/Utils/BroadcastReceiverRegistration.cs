/*
 * Wraps a broadcast receiver with its context and filter so it can be registered and unregistered
 * repeatedly. Register and Unregister check a flag under a shared lock, so repeated calls in
 * either direction have no effect. Dispose unregisters, runs the optional callback, then disposes
 * the receiver.
 */
using System;
using Android.Content;

namespace BRITEVEX.Android.Common.Utils
{
    public class BroadcastReceiverRegistration : IDisposable
    {
        public BroadcastReceiverRegistration(Context context, BroadcastReceiver receiver, IntentFilter filter, Action disposeCallback = null)
        {
            _context = context;
            _receiver = receiver;
            _filter = filter;
            _disposeCallback = disposeCallback;
        }

        public void Register()
        {
            lock (_syncRoot)
            {
                // A second Register while already registered returns without calling the context
                // again.
                if (_registered)
                    return;

                _context.RegisterReceiver(_receiver, _filter);
                _registered = true;
            }
        }

        public void Unregister()
        {
            lock (_syncRoot)
            {
                // Android throws when asked to unregister a receiver that is not registered, so
                // this flag check avoids that.
                if (!_registered)
                    return;

                _context.UnregisterReceiver(_receiver);
                _registered = false;
            }
        }

        public void Dispose()
        {
            Unregister();
            _disposeCallback?.Invoke();
            // The receiver is disposed last, after it has been unregistered and the callback has
            // run.
            _receiver.Dispose();
        }

        private readonly Context _context;
        private readonly BroadcastReceiver _receiver;
        private readonly IntentFilter _filter;
        private readonly Action _disposeCallback;
        private bool _registered;
        private readonly object _syncRoot = new object();
    }
}
