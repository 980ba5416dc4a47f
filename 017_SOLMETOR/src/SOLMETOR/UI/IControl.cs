using System;

namespace SOLMETOR.UI
{
    /// <summary>
    /// A control that can be shown, hidden, enabled and disabled; the -ing events may veto a change.
    /// </summary>
    public interface IControl : IDisposable
    {
        bool IsEnabled { get; }

        event Func<IControl, bool> Enabling;
        event Action<IControl> Enabled;
        event Func<IControl, bool> Disabling;
        event Action<IControl> Disabled;

        void Enable();
        void Disable();
        void Show();
        void Hide();
    }
}
