/*
 * Builds the update popups for a game: an optional update, a forced machine update and a forced
 * app update, each answering with a bool.
 */
using SF.Common.UI;
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Shared.UI
{
    public interface IUpdatePopupControllerUIFactory
    {
        Popup<bool> CreateUpdatePopup(GameModel game);
        Popup<bool> CreateForceMachineUpdatePopup(GameModel game);
        Popup<bool> CreateForceAppUpdatePopup(GameModel game);
    }
}
