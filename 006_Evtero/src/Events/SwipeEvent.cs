/*
 * Touch event for a swipe, carrying the touch and its SwipeDirection.
 */
using Evtero.Input;

namespace Evtero.Events
{
	public sealed class SwipeEvent : AbstractTouchEvent
	{
		public readonly SwipeDirection Direction;
		
		public SwipeEvent(Touch t, SwipeDirection direction) : base(t)
		{
			this.Direction = direction;
		}
	}
}
