/*
 * Creates generic popups through the shared UIFactory. Each implemented overload asks the factory
 * for a fresh, initialized GenericPopup and sets it up as a one-button popup with the given title,
 * button text and body lines.
 */
using System.Linq;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.RegistrationReminders;
using BRITEVEX.Shared.UI;
using Unit = Evtero.Unit;

namespace BRITEVEX.Arena.Dev
{
    public class GenericPopupControllerUIFactory : IGenericPopupControllerUIFactory
    {
        #region Fields

        private readonly UIFactory _uiFactory;
        #endregion

        #region Constructors

        public GenericPopupControllerUIFactory(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }
        #endregion

        #region IGenericPopupControllerUIFactory implementation

        public Popup<GenericPopupResult> CreateGenericPopup(string title, string button, params string[] lines)
        {
            // A new popup is created on every call; nothing is cached or reused.
            var popup = _uiFactory.CreateAndInitialize<GenericPopup>();
            popup.WithOneButton(button, title, lines);
            return popup;
        }

        public Popup<T> CreateGenericPopup<T>(string title, string button, bool isCloseButtonVisible,
            params string[] lines)
        {
            return null;
        }

        public Popup<T> CreateGenericPopupWithCustomCloseAction<T>(string title, string button, T closeActionResult,
            params string[] lines)
        {
            return null;
        }

        public Popup<GenericPopupResult> CreateGenericPopup(string title, string button,
            params ColoredString[] lines)
        {
            var popup = _uiFactory.CreateAndInitialize<GenericPopup>();
            // ColoredString lines keep only their Text, so their colors are dropped before the
            // strings reach WithOneButton.
            popup.WithOneButton(button, title, lines.Select(l=>l.Text).ToArray());
            return popup;
        }
        public Popup<Unit> CreateLostConnectionPopup(GameModel gameModel)
        {
            return null;
        }

        public Popup<RegistrationInfoPopupResult> CreateFbConnectAlmostTherePopup()
        {
            return null;
        }

        public Popup<Unit> CreateWhyConnectPopup()
        {
            return null;
        }
        #endregion
    }
}
