/*
 * Builds the update popups for a game, each resolving to a bool. The optional update offers OK
 * (true) and Later (false), and the forced machine update offers only OK. The forced app update
 * uses the UpdateRequired view in a GenericPopupContract, with OK closing it as true.
 */
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.UI;
using SF.Common.UI;
using UI.Common;
using SF.Common.UI.ViewContext;

namespace SOLMETOR.UI
{
    internal class SOLMETORUpdatePopupControllerUI : IUpdatePopupControllerUIFactory
    {
        private readonly UIFactory _uiFactory;

        public SOLMETORUpdatePopupControllerUI(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }

        public Popup<bool> CreateUpdatePopup(GameModel game)
        {
            var update = _uiFactory.CreateAndInitialize<global::UI.Common.Update>();
            update.Mode_Available0();
            // WrongFileSize is divided by 1024*1024 and shown with two decimals, so 5242880
            // displays as 5.00.
            update.DataModel.DownloadSize = (game.WrongFileSize / (1024f*1024.0f)).ToString("N2");
            update.DataModel.SlotName = game.Name;
            update.Line2.Visible = false;
            var popup = new PopupContract<bool>(update);

            update.OkCommand += () => popup.DoClose(true);
            update.LaterCommand += () => popup.DoClose(false);
            return popup;
        }

        public Popup<bool> CreateForceMachineUpdatePopup(GameModel game)
        {
            var update = _uiFactory.CreateAndInitialize<global::UI.Common.Update>();
            update.Mode_Available1();
            update.DataModel.DownloadSize = (game.WrongFileSize / (1024f * 1024.0f)).ToString("N2");
            update.DataModel.SlotName = game.Name;
            // Switches the view to a single OK button, so true is the only result this popup can
            // give.
            update.Mode_Buttons_OneOk();
            var popup = new PopupContract<bool>(update);

            update.OkCommand += () => popup.DoClose(true);
            return popup;
        }

        public Popup<bool> CreateForceAppUpdatePopup(GameModel game)
        {
            var update = _uiFactory.CreateAndInitialize<global::UI.Common.UpdateRequired>();
            update.Mode_Required1();
            update.DataModel.SlotName = game.Name;
            var popup = new GenericPopupContract<bool>(update);

            // Assigned rather than added, so this replaces any OK handler already set on the view.
            update.OkCommand = () => popup.DoClose(true);
            return popup;
        }
    }
}
