/*
 * Popup built from a UI control and its content manager; a child with id CloseBtn is wired as the
 * close button when present, otherwise nothing is wired.
 */
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.Login
{
    public class PopupContract<TResult> : Popup<TResult>
    {
        public PopupContract(UIControl control)
            : base(control, control.ContentManager)
        {
            Button closeButton = control.FindById<Button>("CloseBtn");
            if (closeButton != null)
            {
                HandleCloseButton(closeButton);
            }
        }
    }
}
