using System;
using Evtero.Events;

namespace SOLMETOR.UI
{
    /// <summary>
    /// A control that is clicked and touched.
    /// </summary>
    public interface IButtonControl : IControl
    {
        event Func<IButtonControl, bool> Clicking;
        event Action<IButtonControl> Clicked;
        event Action<IButtonControl, AbstractTouchEvent> Touched;

        void Click();

        void SendEvent(Event e);
    }
}
