using System;

namespace Evtero
{
	/// <summary>
	/// Runs work on the application's main thread: the thread that creates it, over that thread's
	/// synchronization context. Calls made on that thread run inline.
	/// </summary>
	public class MainThreadEnvironment : AbstractThreadEnvironment
	{
		public MainThreadEnvironment ()
		{
			AssignThread ();
		}

		public override void Marshal (Action action)
		{
			if (Environment.CurrentManagedThreadId == ThreadId)
			{
				action ();
				return;
			}

			DoMarshal (action);
		}

		public override void Marshal<T> (Action<T> action, T state)
		{
			if (Environment.CurrentManagedThreadId == ThreadId)
			{
				action (state);
				return;
			}

			DoMarshal (action, state);
		}

		public override void MarshalAsync (Action action)
		{
			DoMarshalAsync (action);
		}

		public override void MarshalAsync<T> (Action<T> action, T state)
		{
			DoMarshalAsync (action, state);
		}
	}
}
