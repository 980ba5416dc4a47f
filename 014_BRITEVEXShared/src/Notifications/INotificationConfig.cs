/*
 * Asks, through the given controller, whether notifications may be allowed, and returns the yes/no
 * popup answer wrapped in an OperationResult.
 */
using System.Threading.Tasks;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared.Common.Views;
using Core;

namespace BRITEVEX.Shared.Notifications
{
    public interface INotificationConfig
    {
        Task<OperationResult<YesNoPopupResult>> AllowNotifications(ControllerBase controller);
    }
}
