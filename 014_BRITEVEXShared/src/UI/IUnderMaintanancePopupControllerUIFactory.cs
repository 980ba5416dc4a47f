/*
 * Builds the maintenance popup. The text is optional and defaults to null, a value compiled into
 * each call site.
 */
using Evtero;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Assets.Model;
using BRITEVEX.Shared.Common;

namespace BRITEVEX.Shared.UI
{
    public interface IUnderMaintanancePopupControllerUIFactory
    {
        Popup<Unit> CreateMaintanancePopup(string text = null);
    }
}
