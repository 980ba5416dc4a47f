/*
 * Touch cancel event; the parameterless form builds its Touch from Point.Zero and 0.
 */
using Evtero.Input;

namespace Evtero.Events
{
	public sealed class CancelTouchEvent : AbstractTouchEvent
	{
		public CancelTouchEvent(Touch touch) : base(touch)
		{
		}

		public CancelTouchEvent() : base(new Touch(Point.Zero, 0))
		{
		}
	}
}
