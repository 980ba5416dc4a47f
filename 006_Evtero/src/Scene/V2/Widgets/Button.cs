/*
 * Push button that stays pressed while the finger is down inside it and clicks when the finger
 * lifts while it is still pressed.
 */
using Evtero.Events;

namespace Evtero.Scene.V2.Widgets {

    public class Button: AbstractButton {

        public Button(Game game): base(game) {
        }

        protected override void OnTouch(AbstractTouchEvent e) {
            if (e is TouchEvent) {
                Down = true;
            } else if (e is CancelTouchEvent) {
                Down = false;
            } else if (e is MoveEvent) {
                MoveEvent ev = (MoveEvent) e;
                // Dragging outside clears Down, so lifting the finger there produces no click.
                Down = IsInPoint(ev.MoveTouch.Location);
            } else if (e is UpEvent && Down) {
                Down = false;
                DoClick();
            }

            base.OnTouch(e);
        }
    }
}
