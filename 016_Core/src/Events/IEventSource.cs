/*
 * Lets a subscriber remove a parameterless or a typed event handler.
 */
using System;
namespace Core.Events
{
	public interface IEventSource
	{
		void Unsubscribe(Action action);
	}

	public interface IEventSource<out T>
	{
		void Unsubscribe(Action<T> action);
	}
}
