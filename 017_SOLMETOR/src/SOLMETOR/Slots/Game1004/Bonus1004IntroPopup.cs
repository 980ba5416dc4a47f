using Evtero;
using Evtero.Scene.V2;
using SF.Common.UI;
using Evtero.Scene.V2.Widgets;

namespace SOLMETOR.Slots.Game1004
{
    /// <summary>
    /// Intro popup for Game 1004.
    /// </summary>
    public class Bonus1004IntroPopup : Popup<Unit>
    {
        /// <summary>
        /// Creates new Bonus1004IntroPopup
        /// </summary>
        /// <param name="introPopupContent">Intro popup SceneOject object.</param>
        public Bonus1004IntroPopup(SceneObject introPopupContent) : base(introPopupContent, null)
        {
            var buttonStart = introPopupContent.FindById<Button>("StartBtn");
            // StartBtn is optional in the content; without it the popup gets no close handler from
            // here.
            if (buttonStart != null)
            {
                HandleCloseButton(buttonStart);
            }
        }
    }
}
