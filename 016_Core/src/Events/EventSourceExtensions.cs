/*
 * Subscribes a handler to an EventSource or HistoricalEventSource and ties its removal to a
 * disposable token or to a CancellationToken. The token variants return a SubscriptionToken whose
 * Dispose unsubscribes that same delegate; the cancellation variants register such a token's
 * Dispose with the CancellationToken instead. Replay variants first deliver the recorded history
 * through SubscribeWithReplay.
 */
using System;
using System.Threading;

namespace Core.Events
{
    public static class EventSourceExtensions
    {
        /// <summary>
        /// The handler stays subscribed until the returned token is disposed; dropping the token
        /// without disposing it leaves the subscription in place.
        /// </summary>
        public static SubscriptionToken SubscribeWithToken(this EventSource source, Action action)
        {
            source.Subscribe(action);
            return new SubscriptionToken(source, action);
        }

        public static SubscriptionToken<T> SubscribeWithToken<T>(this EventSource<T> source, Action<T> action)
        {
            source.Subscribe(action);
            return new SubscriptionToken<T>(source, action);
        }

        public static SubscriptionToken SubscribeWithToken(this HistoricalEventSource source, Action action)
        {
            source.Subscribe(action);
            return new SubscriptionToken(source, action);
        }

        public static SubscriptionToken<T> SubscribeWithToken<T>(this HistoricalEventSource<T> source, Action<T> action)
        {
            source.Subscribe(action);
            return new SubscriptionToken<T>(source, action);
        }

        public static SubscriptionToken SubscribeWithReplayWithToken(this HistoricalEventSource source, Action action)
        {
            source.SubscribeWithReplay(action);
            return new SubscriptionToken(source, action);
        }

        public static SubscriptionToken<T> SubscribeWithReplayWithToken<T>(this HistoricalEventSource<T> source, Action<T> action)
        {
            source.SubscribeWithReplay(action);
            return new SubscriptionToken<T>(source, action);
        }

        /// <summary>
        /// If the token is already cancelled, Register runs the callback at once, so the handler is
        /// removed right after being added; a token that is never cancelled leaves it subscribed.
        /// </summary>
        public static void SubscribeWithCancellation(this EventSource source, Action action, CancellationToken token)
        {
            source.Subscribe(action);
            token.Register(new SubscriptionToken(source, action).Dispose);
        }

        public static void SubscribeWithCancellation<T>(this EventSource<T> source, Action<T> action, CancellationToken token)
        {
            source.Subscribe(action);
            token.Register(new SubscriptionToken<T>(source, action).Dispose);
        }

        public static void SubscribeWithCancellation(this HistoricalEventSource source, Action action, CancellationToken token)
        {
            source.Subscribe(action);
            token.Register(new SubscriptionToken(source, action).Dispose);
        }

        public static void SubscribeWithCancellation<T>(this HistoricalEventSource<T> source, Action<T> action, CancellationToken token)
        {
            source.Subscribe(action);
            token.Register(new SubscriptionToken<T>(source, action).Dispose);
        }

        public static void SubscribeWithReplayWithCancellation(this HistoricalEventSource source, Action action, CancellationToken token)
        {
            // The replay runs synchronously here, before the cancellation callback is registered,
            // so even an already-cancelled token lets every past raise reach the handler.
            source.SubscribeWithReplay(action);
            token.Register(new SubscriptionToken(source, action).Dispose);
        }

        public static void SubscribeWithReplayWithCancellation<T>(this HistoricalEventSource<T> source, Action<T> action, CancellationToken token)
        {
            source.SubscribeWithReplay(action);
            token.Register(new SubscriptionToken<T>(source, action).Dispose);
        }
    }
}
