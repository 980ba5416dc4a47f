/*
 * Implements a push button on top of AbstractButtonNode: Checked shows the pressed state during a
 * touch, and a click fires on release.
 */
using Evtero.Graphics;
using Evtero.Events;

namespace Evtero.Scene.V3.Widgets
{
	public class ButtonNode : AbstractButtonNode
	{
		public ButtonNode (Game game,
		                   int capacity = 0) : base(game, capacity)
		{
		}

		protected override void OnTouch (AbstractTouchEvent e)
		{
			if (e is TouchEvent) {
				Checked = true;
			} else if (e is CancelTouchEvent) {
				Checked = false;
			} else if (e is MoveEvent) {
				MoveEvent me = (MoveEvent)e;
				// Dragging outside clears the pressed state. Releasing there then sends no click,
				// because the up branch requires Checked.
				Checked = CaptureTouch && IsInPoint (me.MoveTouch.Location);
			} else if (e is UpEvent && Checked) {
				Checked = false;
				if (CaptureTouch) {
					DoClick ();
				}
			}

			e.Accept (this);
		}
	}
}
