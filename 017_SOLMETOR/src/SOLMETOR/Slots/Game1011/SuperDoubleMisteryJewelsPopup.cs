/*
 * Wraps a popup scene object in Popup<Unit> with no added behaviour; ShowPopup places the wrapper
 * inside its fade layer.
 */
namespace SOLMETOR.Slots.Game1011
{
    using Evtero;
    using Evtero.Scene.V2;
    using SF.Common.UI;

    internal class SuperDoubleMisteryJewelsPopup : Popup<Unit>
    {
        #region Constructors

        public SuperDoubleMisteryJewelsPopup(SceneObject content)
            : base(content)
        {
        }

        #endregion
    }
}
