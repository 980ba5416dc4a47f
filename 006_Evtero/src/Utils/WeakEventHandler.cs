/*
 * Event handlers that reach their target object through a WeakReference, so subscribing does not
 * keep the target alive. When the event fires, a live target is passed to the stored action along
 * with the event arguments. Once the target has been collected, the handler instead calls the
 * unsubscribe callback with the source and its own OnEvent delegate, so the event stops calling
 * it. The three variants differ only in taking zero, one or two arguments, and each converts
 * implicitly to the matching Action type.
 */
namespace Evtero.Utils {
    public abstract class WeakEventHandlerBase<S> {
        public readonly System.WeakReference WeakReference;
        /// <summary>
        /// The source is held strongly, because it is handed back to the unsubscribe callback.
        /// </summary>
        public readonly S Source;

        protected WeakEventHandlerBase(S source, object obj) {
            Source = source;
            WeakReference = new System.WeakReference(obj);
        }
    }

    public class WeakEventHandler<S, C> : WeakEventHandlerBase<S> {
        private readonly System.Action<S, System.Action> _unsubscribe;
        private readonly System.Action<C> _action;

        public WeakEventHandler(S source, C obj, System.Action<C> action,
                                System.Action<S, System.Action> unsub)
            : base(source, obj) {
            _unsubscribe = unsub;
            _action = action;
        }

        public void OnEvent() {
            // Target is read once into a local, so the object cannot be collected between the null
            // check and the call.
            object target = WeakReference.Target;
            if (target != null) {
                _action.Invoke((C)target);
            } else {
                // OnEvent here forms a new delegate equal to the subscribed one, with the same
                // instance and method, so the event's remove accessor finds it.
                _unsubscribe.Invoke(Source, OnEvent);
            }
        }

        /// <summary>
        /// Subscribing through this conversion binds the event to OnEvent, so the handler lives as
        /// long as the event holds that delegate.
        /// </summary>
        public static implicit operator System.Action(WeakEventHandler<S, C> handler) {
            return handler.OnEvent;
        }
    }

    public class WeakEventHandler<S, C, T> : WeakEventHandlerBase<S> {
        private readonly System.Action<S, System.Action<T>> _unsubscribe;
        private readonly System.Action<C, T> _action;

        public WeakEventHandler(S source, C obj, System.Action<C, T> action,
                                System.Action<S, System.Action<T>> unsub)
            : base(source, obj) {
            _unsubscribe = unsub;
            _action = action;
        }

        public void OnEvent(T param) {
            object target = WeakReference.Target;
            if (target != null) {
                _action.Invoke((C)target, param);
            } else {
                _unsubscribe.Invoke(Source, OnEvent);
            }
        }

        public static implicit operator System.Action<T>(WeakEventHandler<S, C, T> handler) {
            return handler.OnEvent;
        }
    }

    public class WeakEventHandler<S, C, T1, T2> : WeakEventHandlerBase<S> {
        private readonly System.Action<S, System.Action<T1, T2>> _unsubscribe;
        private readonly System.Action<C, T1, T2> _action;

        public WeakEventHandler(S source, C obj, System.Action<C, T1, T2> action,
                                System.Action<S, System.Action<T1, T2>> unsub)
            : base(source, obj) {
            _unsubscribe = unsub;
            _action = action;
        }

        public void OnEvent(T1 param1, T2 param2) {
            object target = WeakReference.Target;
            if (target != null) {
                _action.Invoke((C)target, param1, param2);
            } else {
                _unsubscribe.Invoke(Source, OnEvent);
            }
        }

        public static implicit operator System.Action<T1, T2>(WeakEventHandler<S, C, T1, T2> handler) {
            return handler.OnEvent;
        }
    }
}
