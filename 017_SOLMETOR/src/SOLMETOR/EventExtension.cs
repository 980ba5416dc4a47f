/*
 * Runs an action only when the event is an instance of the requested class type, and reports
 * whether it ran.
 */
using System;
using Core.Controllers.Infra.Events;

namespace SOLMETOR
{
	public static class EventExtension
	{
		public static bool InCaseOf<TEvent>(this IEvent e, Action<TEvent> action) where TEvent : class, IEvent
		{
			TEvent eventHandled = e as TEvent;
			if (null != eventHandled)
			{
				action.Invoke(eventHandled);

				return true;
			}

			return false;
		}
	}
}
