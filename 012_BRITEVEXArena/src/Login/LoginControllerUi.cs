/*
 * Builds the login flow's screens and popups through the UI factory, which creates and initializes
 * each view before it is returned. The login screen is the created LoginScreen wrapped in a
 * LoginScreenContract adapter. The error popup is a generic popup with a single OK button and
 * fixed apology text, and its result type is GenericPopupResult.
 */
using SF.Common.UI;
using BRITEVEX.Arena.Login.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;

namespace BRITEVEX.Arena.Login
{
    public class LoginControllerUI : ILoginControllerUI
    {
        private readonly UIFactory _uiFactory;

        public LoginControllerUI(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }

        public Popup<bool> CreateUpdateAvailablePopup()
        {
            return null;
        }

        public LoginScreenContract CreateLoginScreen()
        {
            return new SlotmaniaLoginScreen(_uiFactory.CreateAndInitialize<LoginScreen>());
        }

        public Popup<YesNoPopupResult> CreateAllowNotificationsPopup()
        {
            return _uiFactory.CreateAndInitialize<AllowNotificationsPopup>();
        }

        public Popup<Evtero.Unit> CreateConnectionLostPopup()
        {
            return null;
        }

        public Popup<bool> CreateOptionalUpdateAvailablePopup()
        {
            return null;
        }

        public Popup<GenericPopupResult> CreateErrorPopup()
        {
            return _uiFactory.CreateAndInitialize<GenericPopup>()
                .WithOneButton("OK",
                    "Oops!",
                    "Something went wrong during login.",
                    "Please try again!");
        }
    }
}
