/*
 * Base that separates touch gesture events from pointer events such as wheel and pointer-move; it
 * adds nothing beyond the Touch.
 */
using Evtero.Input;

namespace Evtero.Events
{
	public class AbstractTouchEvent : AbstractPointerEvent
	{
		public AbstractTouchEvent(Touch touch) : base(touch)
		{
		}
	}
}
