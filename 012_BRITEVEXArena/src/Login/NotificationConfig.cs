/*
 * Shows the allow-notifications prompt through the calling controller and returns the player's
 * yes/no choice wrapped in an OperationResult.
 */
using System.Threading.Tasks;
using Core;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Notifications;

namespace BRITEVEX.Arena.Login
{
    public class NotificationConfig : INotificationConfig
    {
        private readonly IOverlayFactory _overlayFactory;
        private readonly ILoginControllerUI _ui;

        public NotificationConfig(IOverlayFactory overlayFactory, ILoginControllerUI ui)
        {
            _overlayFactory = overlayFactory;
            _ui = ui;
        }

        public Task<OperationResult<YesNoPopupResult>> AllowNotifications(ControllerBase controller)
        {
            // The popup factory is passed as a method group rather than called here, so the popup
            // is only built when CreateAndShowPopup asks for it.
            return controller.CreateAndShowPopup(_overlayFactory, _ui.CreateAllowNotificationsPopup);
        }
    }
}
