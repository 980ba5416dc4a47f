/*
 * Sealed touch event for a long touch, carrying only the base Touch.
 */
using Evtero.Input;

namespace Evtero.Events
{
	public sealed class LongTouchEvent : AbstractTouchEvent
	{
		public LongTouchEvent(Touch touch) : base(touch)
		{
		}
	}
}
