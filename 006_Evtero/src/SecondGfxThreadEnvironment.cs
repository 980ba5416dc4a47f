/*
 * Thread environment whose Marshal runs work inline when called from its own thread or from the
 * game thread it was given, and queues it through DoMarshal from any other thread. MarshalAsync
 * always goes through DoMarshalAsync.
 */
using System;

namespace Evtero
{
	public class SecondGfxThreadEnvironment : AbstractThreadEnvironment
	{
		private readonly IThreadEnvironment _gameThreadEnvironment;

		public SecondGfxThreadEnvironment (IThreadEnvironment gameThreadEnvironment)
		{
			_gameThreadEnvironment = gameThreadEnvironment;
		}

		public override void Marshal (Action action)
		{
			// The game thread counts as local here, so a Marshal issued from it runs there
			// directly instead of being handed over.
			if (Environment.CurrentManagedThreadId == _gameThreadEnvironment.ManagedThreadId
			    || Environment.CurrentManagedThreadId == ThreadId)
			{
				action ();
				return;
			}

			DoMarshal (action);
		}

		public override void Marshal<T> (Action<T> action, T state)
		{
			if (Environment.CurrentManagedThreadId == _gameThreadEnvironment.ManagedThreadId
			    || Environment.CurrentManagedThreadId == ThreadId)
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
