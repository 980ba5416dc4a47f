/*
 * Runs work for one owning thread. Marshal runs the action inline when already on ThreadId and
 * otherwise hands it to DoMarshal. MarshalAsync always hands off, even from that thread.
 */
using System;

namespace Evtero
{
	public class GameThreadEnvironment : AbstractThreadEnvironment
	{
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
