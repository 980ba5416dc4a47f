/*
 * Connects a .NET event, found by name on the source object through reflection, to event
 * listeners. Each raise then sends every listener a SignalEvent naming the source and the event.
 * Register builds one handler per listener with WeakEventHandler.Make and adds each through the
 * event's add accessor, and Register<T> does the same for one-argument events, forwarding the
 * argument in SignalEvent<T>. Each handler also gets a callback that removes it from the same
 * event by name. Lookup and subscription failures are logged rather than thrown.
 */
namespace Evtero.Utils {
    public static class SignalEventTranslator {
        public static void Register(object source,
                                    string name,
                                    params Evtero.Events.IEventListener[] listeners) {
            // Handlers are built before the event is looked up, so an unknown event name still
            // creates them and then only logs.
            Subscribe(source, name, CreateHandler(source, name, listeners));
        }

        public static void Register<T>(object source,
                                       string name,
                                       params Evtero.Events.IEventListener[] listeners) {
            Subscribe(source, name, CreateHandler<T>(source, name, listeners));
        }

        private static void Subscribe(object source, string name, System.MulticastDelegate[] delegates) {
            // GetRuntimeEvent searches the runtime type of source, including public events
            // inherited from base types.
            System.Reflection.EventInfo eventInfo = System.Reflection.RuntimeReflectionExtensions.GetRuntimeEvent(source.GetType(), name);
            if (eventInfo != (System.Reflection.EventInfo)null) {
                // The add accessor is invoked once per delegate, so each listener gets its own
                // subscription.
                System.Reflection.MethodInfo method = eventInfo.AddMethod;
                for (int i = 0; i < delegates.Length; ++i) {
                    try {
                        // Invoke throws if the delegate type does not match the event's handler
                        // type, and the catch logs the failure and moves on to the next delegate.
                        method.Invoke(source, new object[] { delegates[i] });
                    } catch {
                        Evtero.Dev.Log.WriteLine("Error: Cant subscribe delegate on event {0} of object {1}",
                                                  name, source);
                    }
                }
            } else {
                Evtero.Dev.Log.WriteLine("Object {0} doesn't have {1} signal",
                                          source, name);
            }
        }

        /// <summary>
        /// Mirrors Subscribe for a single delegate, is reached through the handlers' unsubscribe
        /// callbacks, and stays silent when the event is not found.
        /// </summary>
        private static void UnSubscribe(object source, string name, System.MulticastDelegate deleg) {
            System.Reflection.EventInfo eventInfo = System.Reflection.RuntimeReflectionExtensions.GetRuntimeEvent(source.GetType(), name);
            if (eventInfo != (System.Reflection.EventInfo)null) {
                try {
                    // Removal works only with a delegate equal to the one added, meaning the same
                    // target instance and the same method.
                    eventInfo.RemoveMethod.Invoke(source, new object[] { deleg });
                } catch {
                    Evtero.Dev.Log.WriteLine("Error: Cant unsubscribe delegate from event {0} of object {1}",
                                              name, source);
                }
            }
        }

        private static System.MulticastDelegate[] CreateHandler(object source, string name,
                                                     Evtero.Events.IEventListener[] listener) {
            System.MulticastDelegate[] result = new System.MulticastDelegate[listener.Length];
            for (int i = 0; i < listener.Length; ++i) {
                // The lambdas capture source and name, so every SignalEvent names the registering
                // source, while the unsubscribe callback uses whichever s it is given.
                result[i] = WeakEventHandler.Make<object, Evtero.Events.IEventListener>(source, listener[i],
                                                                                          l => l.SendEvent(
                                                                                              new Evtero.Events.
                                                                                                  SignalEvent(source,
                                                                                                              name)),
                                                                                          (object s, System.Action d) =>
                                                                                          UnSubscribe(s, name, d));
            }
            return result;
        }

        private static System.MulticastDelegate[] CreateHandler<T>(object source, string name,
                                                        Evtero.Events.IEventListener[] listener) {
            System.MulticastDelegate[] result = new System.MulticastDelegate[listener.Length];
            for (int i = 0; i < listener.Length; ++i) {
                // Works like the non-generic version, except that the event argument p is carried
                // into SignalEvent<T>.
                result[i] = WeakEventHandler.Make<object, Evtero.Events.IEventListener, T>(source, listener[i],
                                                                                             (l, p) =>
                                                                                             l.SendEvent(
                                                                                                 new Evtero.Events.
                                                                                                     SignalEvent<T>(
                                                                                                         source, name,
                                                                                                         p)),
                                                                                             (s, d) =>
                                                                                             UnSubscribe(s, name, d));
            }
            return result;
        }
    }
}
