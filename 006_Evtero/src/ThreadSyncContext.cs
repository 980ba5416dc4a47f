using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Evtero
{
	/// <summary>
	/// A posted or sent callback waiting in a <see cref="ThreadSyncContext"/>. A sent item carries
	/// an event the sender waits on, and the exception the callback threw.
	/// </summary>
	public class WorkItem
	{
		public readonly SendOrPostCallback Callback;
		public readonly object State;
		public readonly ManualResetEventSlim Done;
		public ExceptionDispatchInfo Exception;

		public WorkItem (SendOrPostCallback callback, object state, ManualResetEventSlim done)
		{
			Callback = callback;
			State = state;
			Done = done;
		}

		public void Execute ()
		{
			if (Done == null) {
				Callback (State);
				return;
			}
			try {
				Callback (State);
			} catch (Exception e) {
				Exception = ExceptionDispatchInfo.Capture (e);
			} finally {
				Done.Set ();
			}
		}
	}

	/// <summary>
	/// Synchronization context of one thread: callbacks queue up until that thread calls Process.
	/// Send from the assigned thread runs inline; from any other thread it waits for Process.
	/// </summary>
	public class ThreadSyncContext : SynchronizationContext
	{
		private readonly Queue<WorkItem> _queue = new Queue<WorkItem> ();
		private int _threadId = -1;

		public int ManagedThreadId {
			get { return _threadId; }
		}

		/// <summary>
		/// Binds the context to the calling thread.
		/// </summary>
		public void AssignThread ()
		{
			_threadId = Environment.CurrentManagedThreadId;
		}

		public override void Post (SendOrPostCallback d, object state)
		{
			Enqueue (new WorkItem (d, state, null));
		}

		public override void Send (SendOrPostCallback d, object state)
		{
			if (Environment.CurrentManagedThreadId == _threadId) {
				d (state);
				return;
			}

			using (var done = new ManualResetEventSlim (false)) {
				var workItem = new WorkItem (d, state, done);
				Enqueue (workItem);
				done.Wait ();
				if (workItem.Exception != null)
					workItem.Exception.Throw ();
			}
		}

		/// <summary>
		/// Runs every item queued so far, in order. Items queued while it runs wait for the next
		/// call.
		/// </summary>
		public void Process ()
		{
			int count;
			lock (_queue)
				count = _queue.Count;

			while (count-- > 0) {
				WorkItem workItem;
				lock (_queue)
					workItem = _queue.Dequeue ();
				workItem.Execute ();
			}
		}

		protected virtual void Enqueue (WorkItem workItem)
		{
			lock (_queue)
				_queue.Enqueue (workItem);
		}
	}
}
