/*
 * Event whose handlers return tasks; Fire awaits them one after another, and subscribing and
 * unsubscribing use lock-free compare-and-swap on the delegate field.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Core.Utils
{
    public class AsyncEvent<T>
    {
        /// <summary>
        /// Starts with a handler returning a completed task, so the invocation list is never empty
        /// and Fire needs no null check.
        /// </summary>
        Func<T, Task> _fired = delegate { return TaskUtilities.CompletedTask; };
        public event Func<T, Task> Fired
        {
            add
            {
                Func<T, Task> comparand;
                do
                {
                    comparand = _fired;
                    var updated = (Func<T, Task>)Delegate.Combine(comparand, value);
                    // If another thread changed _fired since it was read, the exchange fails and
                    // the loop retries with the newer value.
                    var initialDelegateInstance = global::System.Threading.Interlocked.CompareExchange(ref _fired, updated, comparand);
                    if (initialDelegateInstance == comparand)
                        break;
                }
                while (true);
            }
            remove
            {
                Func<T, Task> comparand;
                do
                {
                    comparand = _fired;
                    var updated = (Func<T, Task>)Delegate.Remove(comparand, value);
                    var initialDelegateInstance = global::System.Threading.Interlocked.CompareExchange(ref _fired, updated, comparand);
                    if (initialDelegateInstance == comparand)
                        break;
                }
                while (true);
            }
        }

        public async Task Fire(T t)
        {
            // The invocation list is a snapshot, so handlers added during Fire are not called this
            // time; each handler finishes before the next starts, and an exception ends Fire
            // without calling the rest.
            var fired = _fired.GetInvocationList().Cast<Func<T, Task>>();
            foreach (var handler in fired)
            {
                await handler(t);
            }
        }
    }
}
