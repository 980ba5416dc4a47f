using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evtero
{
	/// <summary>
	/// Thread environment over the synchronization context of the thread that calls AssignThread:
	/// DoMarshal sends work to that thread and waits, DoMarshalAsync posts it.
	/// </summary>
	public abstract class AbstractThreadEnvironment : IThreadEnvironment
	{
		private SynchronizationContext _context;
		private TaskScheduler _scheduler;
		private int _threadId = -1;

		public abstract void Marshal (Action action);
		public abstract void Marshal<T> (Action<T> action, T state);
		public abstract void MarshalAsync (Action action);
		public abstract void MarshalAsync<T> (Action<T> action, T state);

		protected int ThreadId {
			get { return _threadId; }
		}

		public int ManagedThreadId {
			get { return _threadId; }
		}

		public SynchronizationContext SynchronizationContext {
			get { return _context; }
		}

		public TaskScheduler TaskScheduler {
			get { return _scheduler; }
		}

		/// <summary>
		/// The calling thread must already have its synchronization context set.
		/// </summary>
		public void AssignThread ()
		{
			_context = SynchronizationContext.Current;
			if (_context == null)
				throw new InvalidOperationException ("current thread doesn't have context");
			_threadId = Environment.CurrentManagedThreadId;
			_scheduler = TaskScheduler.FromCurrentSynchronizationContext ();
		}

		protected void DoMarshal (Action action)
		{
			Context.Send (s => ((Action)s) (), action);
		}

		protected void DoMarshal<T> (Action<T> action, T state)
		{
			Context.Send (s => action ((T)s), state);
		}

		protected void DoMarshalAsync (Action action)
		{
			Context.Post (s => ((Action)s) (), action);
		}

		protected void DoMarshalAsync<T> (Action<T> action, T state)
		{
			Context.Post (s => action ((T)s), state);
		}

		private SynchronizationContext Context {
			get {
				var context = _context;
				if (context == null)
					throw new InvalidOperationException ("thread environment is not assigned to a thread");
				return context;
			}
		}
	}
}
