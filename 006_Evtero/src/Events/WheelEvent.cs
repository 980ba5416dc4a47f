/*
 * Wheel event with the pointer Touch, a Direction and a float WheelDelta. It derives from
 * AbstractPointerEvent, not AbstractTouchEvent.
 */
using Evtero.Input;

namespace Evtero.Events
{
	public sealed class WheelEvent : AbstractPointerEvent
	{
		public readonly float WheelDelta;
		public readonly Direction Direction;

		public WheelEvent(Touch touch, Direction direction, float wheelDelta) : base(touch)
		{
			WheelDelta = wheelDelta;
			Direction = direction;
		}
	}
}
