/*
 * Touch move event: the base Touch is the touch where the move began, and MoveTouch is the touch
 * passed for the move.
 */
using Evtero.Input;

namespace Evtero.Events
{
	public sealed class MoveEvent : AbstractTouchEvent
	{
		public readonly Touch MoveTouch;

		public MoveEvent(Touch beginTouch, Touch moveTouch) : base(beginTouch)
		{
			MoveTouch = moveTouch;
		}
	}
}
