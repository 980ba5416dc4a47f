/*
 * Toggle button whose pressed state flips, and which clicks, each time a touch lifts inside it.
 */
using Evtero.Events;

namespace Evtero.Scene.V2.Widgets {

    public class CheckBox: AbstractButton {

        public CheckBox(Game game): base(game) {
        }

        protected override void OnTouch(AbstractTouchEvent e) {
            UpEvent ev = e as UpEvent;
            if (ev != null && IsInPoint(ev.UpTouch.Location)) {
                Down = !Down;
                DoClick();
            }
            base.OnTouch(e);
        }
    }
}
