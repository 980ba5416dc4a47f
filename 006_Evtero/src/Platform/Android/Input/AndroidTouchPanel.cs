/*
 * Turns Android MotionEvents into engine touch events: Down, Move, Up and Cancel are each posted
 * to the given thread environment. The touch from the last Down is remembered. Move, Up and Cancel
 * are forwarded only once a Down has been seen, and they carry that starting touch together with
 * the current one.
 */
using System;
using Evtero.Input;
using Android.Views;

namespace Evtero.Platform.Android.Input
{
    class AndroidTouchPanel : AbstractTouchPanel
    {
        private readonly IThreadEnvironment _environment;
        private Touch _beginTouch;

        public AndroidTouchPanel(IThreadEnvironment environment)
        {
            _environment = environment;
        }

        public void OnTouchEvent(MotionEvent e)
        {
            // The starting touch is copied into a local before the switch. The queued closures
            // then keep the values from this event, even if a later Down replaces _beginTouch
            // before they run.
            var bt = _beginTouch;
            var t = TouchFromMotionEvent(e);
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    _beginTouch = t;
                    _environment.MarshalAsync(() => DoDown(t));
                    break;

                case MotionEventActions.Move:
                    // A Move that arrives before any Down has been seen is dropped.
                    if (_beginTouch != null)
                    {
                        _environment.MarshalAsync(() => DoMove(bt, t));
                    }
                    break;

                case MotionEventActions.Up:
                    if (_beginTouch != null)
                    {
                        _environment.MarshalAsync(() => DoUp(bt, t));
                    }
                    break;

                case MotionEventActions.Cancel:
                    if (_beginTouch != null)
                    {
                        _environment.MarshalAsync(() => DoCancel(bt));
                    }
                    break;
            }
        }

        private static Touch TouchFromMotionEvent(MotionEvent e)
        {
            // Float screen coordinates are truncated to integers. For example, 120.9 becomes 120.
            var p = new Point((int)e.GetX(), (int)e.GetY());
            // EventTime is the event's uptime timestamp in milliseconds.
            var touch = new Touch(p, e.EventTime);
            return touch;
        }

        protected override void Dispose(bool disposing)
        {
            // nothing to do
        }
    }
}
