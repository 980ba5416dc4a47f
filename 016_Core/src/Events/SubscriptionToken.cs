/*
 * Disposable handles that remove one specific delegate from the source they were made for; the
 * internal constructors mean the extensions in this assembly create them.
 */
using System;

namespace Core.Events
{
    public class SubscriptionToken : IDisposable
    {
        private readonly IEventSource _source;
        private readonly Action _action;

        internal SubscriptionToken(IEventSource source, Action action)
        {
            _source = source;
            _action = action;
        }

        /// <summary>
        /// Each call unsubscribes again, so a second Dispose could remove another subscription of
        /// the same delegate.
        /// </summary>
        public void Dispose()
        {
            _source.Unsubscribe(_action);
        }
    }

    public class SubscriptionToken<T> : IDisposable
    {
        private readonly IEventSource<T> _source;
        private readonly Action<T> _action;

        internal SubscriptionToken(IEventSource<T> source, Action<T> action)
        {
            _source = source;
            _action = action;
        }

        public void Dispose()
        {
            _source.Unsubscribe(_action);
        }
    }
}
