using System;
using Evtero.Events;

namespace Evtero.Input
{
    /// <summary>
    /// Keyboard base: a platform feeds its key presses to DoKeyDown and DoKeyUp on the game thread.
    /// </summary>
    public abstract class AbstractKeyboard : Disposable, IKeyboard
    {
        public event Action<KeyEvent> KeyDown;
        public event Action<KeyEvent> KeyUp;

        public void DoKeyUp(KeyEvent keyEvent)
        {
            var handler = KeyUp;
            if (handler != null)
                handler(keyEvent);
        }

        public void DoKeyDown(KeyEvent keyEvent)
        {
            var handler = KeyDown;
            if (handler != null)
                handler(keyEvent);
        }
    }
}
