/*
 * Builds shared popups: generic text popups, a lost-connection popup for a game, and the connect
 * prompts. The generic popups take their body as a params array of strings or of ColoredString,
 * one entry per line.
 */
using Evtero;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Assets.Model;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.RegistrationReminders;

namespace BRITEVEX.Shared.UI
{
    public interface IGenericPopupControllerUIFactory
    {
        /// <summary>
        /// Because lines is a params array, a caller may pass no lines, and the array is then empty
        /// rather than null.
        /// </summary>
        Popup<GenericPopupResult> CreateGenericPopup(string title, string button, params string[] lines);
        Popup<T> CreateGenericPopup<T>(string title, string button, bool isCloseButtonVisible, params string[] lines);
        /// <summary>
        /// closeActionResult has type T, the same type as the popup's result.
        /// </summary>
        Popup<T> CreateGenericPopupWithCustomCloseAction<T>(string title, string button, T closeActionResult, params string[] lines);
        Popup<GenericPopupResult> CreateGenericPopup(string title, string button, params ColoredString[] text);
        Popup<Unit> CreateLostConnectionPopup(GameModel gameModel);
        Popup<RegistrationInfoPopupResult> CreateFbConnectAlmostTherePopup();
        Popup<Unit> CreateWhyConnectPopup();
    }
}
