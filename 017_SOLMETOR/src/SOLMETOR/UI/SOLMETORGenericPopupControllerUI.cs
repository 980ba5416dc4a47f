/*
 * Builds the shared popups from Generic, ConnectionLost, FBConnectAlmostThere and WhyConnect
 * views, each wrapped in a PopupContract that is returned to the caller. Generic popups get their
 * content from ShowGenericPopupCommand, which assembles construction parameters from the title,
 * the text lines and a single button. The view receives those parameters through WithData. The
 * other popups hook their view commands to DoClose, so the result depends on which command fires.
 */
using System.Linq;
using SOLMETOR.Areas.Generic;
using Evtero;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.RegistrationReminders;
using BRITEVEX.Shared.UI;
using SF.Common.UI;
using UI.Common;

namespace SOLMETOR.UI
{
    public class SOLMETORGenericPopupControllerUI : IGenericPopupControllerUIFactory
    {
        private readonly UIFactory _uiFactory;
        private readonly CommandFactory _commandFactory;

        public SOLMETORGenericPopupControllerUI(UIFactory uiFactory, CommandFactory commandFactory)
        {
            _uiFactory = uiFactory;
            _commandFactory = commandFactory;
        }

        public Popup<GenericPopupResult> CreateGenericPopup(string title, string button, params string[] lines)
        {
            // Convenience overload that keeps the close button visible and uses GenericPopupResult
            // as the result type.
            return CreateGenericPopup<GenericPopupResult>(title, button, true, lines);
        }

        public Popup<T> CreateGenericPopup<T>(string title, string button, bool isCloseButtonVisible, params string[] lines)
        {
            var generic = _uiFactory.CreateAndInitialize<Generic>();

            var popup = new PopupContract<T>(generic);
            // Only one GenericButtonResult is passed, so the popup has exactly one labelled
            // button, and isCloseButtonVisible decides whether the close button shows.
            var pInfo = _commandFactory
                .Get<ShowGenericPopupCommand<T>>()
                .GenerateConstructionParemeterInfo(popup, title, lines, new[] { new GenericButtonResult<T>(button) },
                    isCloseButtonVisible, true);

            generic.WithData(pInfo);

            return popup;
        }

        public Popup<T> CreateGenericPopupWithCustomCloseAction<T>(string title, string button, T closeActionResult, params string[] lines)
        {
            var generic = _uiFactory.CreateAndInitialize<Generic>();

            var popup = new PopupContract<T>(generic);
            // In place of a visibility flag, a close action is passed that closes the popup with
            // closeActionResult, so closing can yield a result chosen by the caller instead of the
            // button's.
            var pInfo = _commandFactory
                .Get<ShowGenericPopupCommand<T>>()
                .GenerateConstructionParemeterInfo(popup, title, lines, new[] { new GenericButtonResult<T>(button) }, () => popup.DoClose(closeActionResult), true);

            generic.WithData(pInfo);

            return popup;
        }

        public Popup<GenericPopupResult> CreateGenericPopup(string title, string button, params ColoredString[] text)
        {
            var generic = _uiFactory.CreateAndInitialize<Generic>();

            var popup = new PopupContract<GenericPopupResult>(generic);
            // Colored text is handed over as a list rather than as the string array used by the
            // other overloads.
            var pInfo = _commandFactory
                .Get<ShowGenericPopupCommand<GenericPopupResult>>()
                .GenerateConstructionParemeterInfo(popup, title, text.ToList(), new[] { new GenericButtonResult<GenericPopupResult>(button) }, true, true);

            generic.WithData(pInfo);

            return popup;
        }

        public Popup<Unit> CreateLostConnectionPopup(GameModel gameModel)
        {
            var g = _uiFactory.CreateAndInitialize<ConnectionLost>();
            g.DataModel.GameName = gameModel.Name;
            var popup = new PopupContract<Unit>(g);
            // ConnectionLost closes with Unit.Nothing when OK fires; the game name is written into
            // its data model before wrapping.
            g.OkCommand += () => popup.DoClose(Unit.Nothing);
            return popup;
        }

        public Popup<RegistrationInfoPopupResult> CreateFbConnectAlmostTherePopup()
        {
            var g = _uiFactory.CreateAndInitialize<FBConnectAlmostThere>();
            var popup = new PopupContract<RegistrationInfoPopupResult>(g);
            // These commands are assigned rather than added, replacing any handler the view
            // already had; each one closes with its matching RegistrationInfoPopupResult.
            g.WhyconnectCommand = () => popup.DoClose(RegistrationInfoPopupResult.WhyConnect);
            g.ConnectCommand = () => popup.DoClose(RegistrationInfoPopupResult.Connect);
            return popup;
        }

        public Popup<Unit> CreateWhyConnectPopup()
        {
            var g = _uiFactory.CreateAndInitialize<WhyConnect>();
            var popup = new PopupContract<Unit>(g);
            g.ConnectCommand += () => popup.DoClose(Unit.Nothing);
            return popup;
        }
    }
}
