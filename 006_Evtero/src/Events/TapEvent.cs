/*
 * Sealed touch event for a tap, carrying only the base Touch.
 */
using Evtero.Input;

namespace Evtero.Events
{
	public sealed class TapEvent : AbstractTouchEvent
	{
		public TapEvent(Touch touch) : base(touch)
		{
		}
	}
}
