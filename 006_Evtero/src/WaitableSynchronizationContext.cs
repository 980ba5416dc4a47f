using System;
using System.Threading;

namespace Evtero
{
	/// <summary>
	/// Implementation of <see cref="System.Threading.SynchronizationContext"/> that implement
	/// a queue for work items.
	/// </summary>
	public class WaitableSynchronizationContext : ThreadSyncContext, IDisposable
	{
		private readonly AutoResetEvent _event;

		public WaitableSynchronizationContext ()
		{
			this._event = new AutoResetEvent (false);
		}

		public void Wait ()
		{
			this._event.WaitOne ();
		}

		protected override void Enqueue (WorkItem workItem)
		{
			base.Enqueue (workItem);
			// Signal only after queuing so a woken Wait finds the item; several posts before a
			// Wait wake it once.
			this._event.Set ();
		}

		public void Dispose ()
		{
			this._event.Dispose ();
		}
	}
}
