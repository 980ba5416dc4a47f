/*
 * Forwards key presses and releases from the Android view to the engine keyboard. Each one is
 * handed to the view's event queue, and the handler waits on it before returning. Dispose unhooks
 * both handlers.
 */
using Evtero.Events;
using Evtero.Input;


namespace Evtero.Platform.Android.Input
{
    internal sealed class Keyboard : AbstractKeyboard
    {
        private readonly AndroidView _view;

        public Keyboard(AndroidView view)
        {
            _view = view;
            _view.KeyDown += _view_KeyDown;
            _view.KeyUp += _view_KeyUp;
        }

        void _view_KeyUp(KeyEvent obj)
        {
            // The handler waits on the runnable before the using block disposes it. That keeps the
            // runnable alive until it has run, and DoKeyUp sees the same KeyEvent object.
            using (var runnable = new ActionRunnable(() => DoKeyUp(obj)))
            {
                _view.QueueEvent(runnable);
                runnable.WaitOne();
            }
        }

        void _view_KeyDown(KeyEvent obj)
        {
            using (var runnable = new ActionRunnable(() => DoKeyDown(obj)))
            {
                _view.QueueEvent(runnable);
                runnable.WaitOne();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _view.KeyDown -= _view_KeyDown;
                _view.KeyUp -= _view_KeyUp;
            }
        }
    }
}
