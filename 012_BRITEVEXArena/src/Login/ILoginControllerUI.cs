/*
 * Factory contract for the login UI: the login screen plus popups for updates, notifications, a
 * lost connection and errors, each typed by its result.
 */
using BRITEVEX.Arena.Login.UI;
using System.Reactive.Subjects;
using Evtero;
using System.Reactive.Disposables;
using SF.Common.UI;
using BRITEVEX.Shared.Common.Views;

namespace BRITEVEX.Arena.Login
{
    public interface ILoginControllerUI
    {
        Popup<bool> CreateUpdateAvailablePopup();

        LoginScreenContract CreateLoginScreen();

        Popup<YesNoPopupResult> CreateAllowNotificationsPopup();

        Popup<Unit> CreateConnectionLostPopup();

        Popup<bool> CreateOptionalUpdateAvailablePopup();

        Popup<GenericPopupResult> CreateErrorPopup();
    }
}
