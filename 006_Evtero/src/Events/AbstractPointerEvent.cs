/*
 * Base event that carries the Touch it was raised with, for both pointer and touch events.
 */
using Evtero.Input;

namespace Evtero.Events
{
	public class AbstractPointerEvent : Event
	{
		public readonly Touch Touch;

		public AbstractPointerEvent(Touch touch)
		{
			Touch = touch;
		}
	}
}
