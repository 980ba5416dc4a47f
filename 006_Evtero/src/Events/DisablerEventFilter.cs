/*
 * Event filter that returns true for events whose runtime type equals one of the given types. A
 * subclass of a listed type does not match. The loop stops at the first match, and an empty list
 * matches nothing.
 */
using System;
using System.Collections.Generic;

namespace Evtero.Events
{
	public class DisablerEventFilter : IEventFilter
	{
		readonly IEnumerable<Type> _eventTypes;
		public DisablerEventFilter(IEnumerable<Type> eventTypes)
		{
			_eventTypes = eventTypes;
		}

		public DisablerEventFilter(params Type[] eventTypes)
		{
			_eventTypes = eventTypes;
		}

		public bool FilterEvent(IEventListener listener, Event e)
		{
			bool result = false;

			foreach (var type in _eventTypes)
			{
				result |= (e.GetType() == type);

				if (result)
					break;
			}
			return result;
		}
	}
}
