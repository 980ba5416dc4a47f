/*
 * Touch release event: the base Touch is the starting touch, and UpTouch is the touch at release.
 */
using Evtero.Input;

namespace Evtero.Events
{
	public sealed class UpEvent : AbstractTouchEvent
	{
		public readonly Touch UpTouch;
		public UpEvent(Touch beginTouch, Touch upTouch) : base(beginTouch)
		{
			UpTouch = upTouch;
		}
	}
}
