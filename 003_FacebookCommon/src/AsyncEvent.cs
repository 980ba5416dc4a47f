/*
 * Event whose handlers return tasks: subscribers are combined into one delegate without locks, and
 * Fire awaits each handler in turn, in subscription order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Facebook.Common
{
    public class AsyncEvent
    {
        private Func<Task> _fired = () => Task.FromResult (Unit.Nothing);

        public event Func<Task> Fired
        {
	        add
	        {
		        Func<Task> original;
		        Func<Task> current = _fired;
		        do
		        {
			        original = current;
			        Func<Task> @new = (Func<Task>) Delegate.Combine (original, value);
			        // Stores the new delegate only if no other thread changed _fired since it was
			        // read; otherwise the loop retries with the newer value.
			        current = Interlocked.CompareExchange (ref _fired, @new, original);
		        } while (current != original);
	        }

	        remove
	        {
		        Func<Task> original;
		        Func<Task> current = _fired;
		        do
		        {
			        original = current;
			        Func<Task> toRemove = (Func<Task>) Delegate.Remove (original, value);
			        current = Interlocked.CompareExchange (ref _fired, toRemove, original);
		        } while (current != original);
	        }
        }

	    public async Task Fire()
        {
            // The list is read once, so handlers added during firing wait for the next Fire; a
            // throwing handler stops the rest from running.
            IEnumerable<Func<Task>> invocationList = _fired.GetInvocationList ().Cast<Func<Task>> ();

	        foreach (Func<Task> task in invocationList)
	        {
		        await task();
	        }
	    }
    }
}
