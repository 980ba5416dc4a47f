/*
 * Creates the under-maintenance popup by wrapping the view in a PopupContract. The view's OK
 * command closes the popup with Unit.Nothing.
 */
using Evtero;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.UI;
using SF.Common.UI;

namespace SOLMETOR.UI
{
    public class SOLMETORUnderMaintanancePopupControllerUI : IUnderMaintanancePopupControllerUIFactory
    {
        private readonly UIFactory _uiFactory;

        public SOLMETORUnderMaintanancePopupControllerUI(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }

        public Popup<Unit> CreateMaintanancePopup(string text)
        {
            var gp = _uiFactory.CreateAndInitialize<global::UI.Common.UnderMaitenance>();
            var popup = new PopupContract<Unit>(gp);

            gp.OkCommand += () => popup.DoClose(Unit.Nothing);

            return popup;
        }
    }
}
