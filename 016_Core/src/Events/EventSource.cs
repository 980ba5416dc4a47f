/*
 * Minimal publish-subscribe sources, with and without a payload, each keeping its subscribers in a
 * private multicast delegate.
 */
using System;

namespace Core.Events
{
    public class EventSource : IEventSource
    {
        private event Action dlg;

        public void Raise()
        {
            // The local copy keeps a concurrent Unsubscribe from nulling the delegate between
            // check and call; handlers run in subscription order and a throwing handler stops the
            // rest.
            var handler = dlg;
            if (handler != null)
            {
                handler.Invoke();
            }
        }

        public void Subscribe(Action action)
        {
            dlg += action;
        }

        public void Unsubscribe(Action action)
        {
            dlg -= action;
        }

        /// <summary>
        /// Drops every subscriber at once; the source can still be subscribed to and raised
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            dlg = null;
        }
    }

    public class EventSource<T> : IEventSource<T>
    {
        private event Action<T> dlg;

        public void Raise(T value)
        {
            var handler = dlg;
            if (handler != null)
            {
                handler.Invoke(value);
            }
        }

        public void Subscribe(Action<T> action)
        {
            dlg += action;
        }

        public void Unsubscribe(Action<T> action)
        {
            dlg -= action;
        }

        public void Dispose()
        {
            dlg = null;
        }
    }
}
