/*
 * Sealed touch event that adds no data of its own beyond the base Touch.
 */
using Evtero.Input;

namespace Evtero.Events
{
	public sealed class TouchEvent : AbstractTouchEvent
	{
		public TouchEvent(Touch touch) : base(touch)
		{
		}
	}
}
