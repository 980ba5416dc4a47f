/*
 * Pointer move event that derives directly from AbstractPointerEvent, so it is not an
 * AbstractTouchEvent.
 */
using Evtero.Input;

namespace Evtero.Events
{
	public class PointerMoveEvent : AbstractPointerEvent
	{
		public PointerMoveEvent(Touch touch) : base(touch)
		{
		}
	}
}
