/*
 * Keyboard input: each key event has a Do method taking the same KeyEvent type, so an input source
 * can push key presses in.
 */
using System;
using Evtero.Events;

namespace Evtero.Input
{
    public interface IKeyboard
    {
        event Action<KeyEvent> KeyDown;
        event Action<KeyEvent> KeyUp;

        void DoKeyUp(KeyEvent keyEvent);
        void DoKeyDown(KeyEvent keyEvent);
    }
}
