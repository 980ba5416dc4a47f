/*
 * Extension methods on Game that forward an action, with or without a state argument, to the
 * platform's game-thread environment. That environment is cast to IMarshaller, and the cast throws
 * if the environment does not implement it.
 */
using System;

namespace Evtero
{
	public static class ContextMarshaller
	{
		public static void Marshal(this Game game, Action action)
		{
			((IMarshaller)game.Platform.GameThreadEnvironment).Marshal(action);
		}

		public static void Marshal<T>(this Game game, Action<T> action, T state)
		{
			((IMarshaller)game.Platform.GameThreadEnvironment).Marshal(action, state);
		}

		public static void MarshalAsync(this Game game, Action action)
		{
			((IMarshaller)game.Platform.GameThreadEnvironment).MarshalAsync(action);
		}

		public static void MarshalAsync<T>(this Game game, Action<T> action, T state)
		{
			((IMarshaller)game.Platform.GameThreadEnvironment).MarshalAsync(action, state);
		}
	}
}
