/*
 * Event handlers that call an action only while the base's WeakReference still yields a target,
 * and otherwise hand themselves to an unsubscribe callback along with Source. The three-argument
 * handler stores both delegates, and its implicit conversion produces the Action to subscribe
 * with. The static Make overloads build handlers for zero to three event arguments.
 */
namespace Evtero.Utils
{
    using System;

    public class WeakEventHandler<S, C, T1, T2, T3> : WeakEventHandlerBase<S>
    {
        private readonly Action<S, Action<T1, T2, T3>> _unsubscribe;
        private readonly Action<C, T1, T2, T3> _action;

        public WeakEventHandler(S source, C obj, Action<C, T1, T2, T3> action, Action<S, Action<T1, T2, T3>> unsub)
            : base(source, obj)
        {
            _unsubscribe = unsub;
            _action = action;
        }

        public void OnEvent(T1 param1, T2 param2, T3 param3)
        {
            // Target is read once into a local, so the null test and the cast see the same object.
            // On null, OnEvent is passed again, and a delegate to the same method on the same
            // instance compares equal to the subscribed one, so an unsubscribe that removes it
            // from an event finds it.
            var target = WeakReference.Target;
            if (target != null)
                _action((C) target, param1, param2, param3);
            else
                _unsubscribe(Source, OnEvent);
        }

        /// <summary>
        /// Each conversion creates a new delegate, yet all of them compare equal because they share
        /// the instance and method.
        /// </summary>
        public static implicit operator Action<T1, T2, T3>(WeakEventHandler<S, C, T1, T2, T3> handler)
        {
            return handler.OnEvent;
        }
    }

    public static class WeakEventHandler
    {
        /// <summary>
        /// Generic methods infer their type arguments from the arguments, which constructors
        /// cannot, so callers can leave them out.
        /// </summary>
        public static WeakEventHandler<S, C> Make<S, C>(S source, C obj, Action<C> action, Action<S, Action> unsub)
        {
            return new WeakEventHandler<S, C>(source, obj, action, unsub);
        }

        public static WeakEventHandler<S, C, T> Make<S, C, T>(S source, C obj, Action<C, T> action, Action<S, Action<T>> unsub)
        {
            return new WeakEventHandler<S, C, T>(source, obj, action, unsub);
        }

        public static WeakEventHandler<S, C, T1, T2> Make<S, C, T1, T2>(S source, C obj, Action<C, T1, T2> action, Action<S, Action<T1, T2>> unsub)
        {
            return new WeakEventHandler<S, C, T1, T2>(source, obj, action, unsub);
        }

        public static WeakEventHandler<S, C, T1, T2, T3> Make<S, C, T1, T2, T3>(S source, C obj, Action<C, T1, T2, T3> action, Action<S, Action<T1, T2, T3>> unsub)
        {
            return new WeakEventHandler<S, C, T1, T2, T3>(source, obj, action, unsub);
        }
    }
}
