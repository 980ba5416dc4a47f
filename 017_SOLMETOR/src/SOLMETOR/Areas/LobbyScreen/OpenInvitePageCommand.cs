/*
 * Opens the invite-friends popup once the player is logged in through Facebook and has granted the
 * friends-list permission. Execute checks the login mode first. If it is not Facebook, Execute
 * runs the Facebook connect command with the WhyConnect prompt and stops there, without opening
 * the invite popup even if the connection succeeds. With a Facebook login it queries the
 * permission and opens the popup directly when the permission is granted. Otherwise it shows a
 * permission request controller and continues only on a Confirm answer.
 */
using System.Threading.Tasks;
using SOLMETOR.Areas.FacebookConnect;
using SOLMETOR.Areas.MachineScreen.LevelUp;
using SOLMETOR.LobbyScreen.Gifts;
using SF.Common;
using SF.Common.Controllers;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Friends;

namespace SOLMETOR.Areas.LobbyScreen
{
    public class OpenInvitePageCommand : CommandBase
    {

        private readonly GameSession _gameSession;
        private readonly ISocialNetwork _socialNetwork;
        private readonly ControllerFactory _controllerFactory;
        private readonly IOverlayFactory _overlayFactory;
        private readonly FbConnectCommand _fbConnectCommand;

        public OpenInvitePageCommand(GameSession gameSession, ISocialNetwork socialNetwork, ControllerFactory controllerFactory, IOverlayFactory overlayFactory, FbConnectCommand fbConnectCommand)
        {
            _gameSession = gameSession;
            _socialNetwork = socialNetwork;
            _controllerFactory = controllerFactory;
            _overlayFactory = overlayFactory;
            _fbConnectCommand = fbConnectCommand;
        }

        public async Task Execute(ControllerBase controller, IViewContext viewContext = null)
        {
            if (_gameSession.LoginMode != Communicator.Core.LoginMode.Facebook)
            {
                await _fbConnectCommand.Execute(controller, FbConnectType.WhyConnect);
                return;
            }

            var hasPermission = await _socialNetwork.HasPermission(SocialNetworkPermission.FriendsList);

            if (hasPermission)
            {
                await OpenInviteFriendsPopup(controller, viewContext);
                return;
            }

            // The permission prompt uses the LevelUp popup mode. The awaited result must be both
            // completed and Confirm; any other outcome ends the command with nothing opened.
            var op = controller.CreateAndAddController<AquirePermissionController, AquireFrindPermissionResult>(_controllerFactory, _overlayFactory, c => c.PopupMode = AquireFriendPermissionPopupMode.LevelUp);
            var result = await op;
            if (result.IsCompleted && result.Result == AquireFrindPermissionResult.Confirm)
            {
                await OpenInviteFriendsPopup(controller, viewContext);
            }
        }

        private async Task OpenInviteFriendsPopup(ControllerBase controller, IViewContext viewContext)
        {
            // Every friend starts selected. The string array the invite controller returns is
            // awaited but not used. viewContext is passed through unchanged from Execute and may
            // be null.
            await controller.CreateAndAddController<InviteFriendsController, string[]>(_controllerFactory, _overlayFactory, c => c.SelectAll = true, null, viewContext);
        }
    }
}
