using System;
using Evtero.Events;

namespace Evtero.Input
{
    /// <summary>
    /// Soft keyboard base. Show keeps the receiver; the platform then reports on the game thread:
    /// the edited text goes to the receiver as a TextEvent, and "done" as an Enter key release.
    /// </summary>
    public abstract class AbstractSoftInput : Disposable, ISoftInput
    {
        private IEventListener _receiver;

        public event Action Showing;
        public event Action Hiding;

        protected abstract void ShowImpl(SoftInputData inputData);
        protected abstract void HideImpl();
        protected abstract void SetTextImpl(string text);

        public void Show(IEventListener receiver, SoftInputData initialData)
        {
            _receiver = receiver;
            ShowImpl(initialData);
        }

        public void Hide()
        {
            HideImpl();
        }

        public void SetText(string text)
        {
            SetTextImpl(text);
        }

        protected void DoTextEvent(string text)
        {
            var receiver = _receiver;
            if (receiver != null)
                receiver.SendEvent(new TextEvent(text));
        }

        protected void DoDoneEvent()
        {
            var receiver = _receiver;
            if (receiver != null)
                receiver.SendEvent(new KeyEvent(Keys.Enter, KeyState.Up));
        }

        protected void DoShowEvent()
        {
            var handler = Showing;
            if (handler != null)
                handler();
        }

        protected void DoHideEvent()
        {
            _receiver = null;
            var handler = Hiding;
            if (handler != null)
                handler();
        }
    }
}
