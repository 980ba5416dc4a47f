/*
 * Shows a popup asking the player to grant a social-network permission and completes its result
 * with Granted or Rejected. ExecuteAsync switches to email mode for slot-gift reasons and hands
 * back the pending result; OnInitialize then reads PopupMode to pick the permission, source tag
 * and popup layout. The popup's next command requests the permission, and OnStart completes with
 * Rejected once the popup has closed.
 */
using Evtero;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using Core.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.EmailReminder;
using BRITEVEX.Shared.Friends;
using BRITEVEX.Shared.Login;
using System;
using System.Threading.Tasks;
using UI.Common;

namespace SOLMETOR.Areas.MachineScreen.LevelUp
{
    public class AquirePermissionController : ControllerWithResultBase<AquireFrindPermissionResult>
    {
        private readonly ISocialNetwork _socialNetwork;
        private readonly UIFactory _uiFactory;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly EmailReminderSettings _settings;
        private PopupContract<Unit> _popup;

        /// <summary>
        /// Read only in OnInitialize, so it must be set before initialization to change the popup.
        /// </summary>
        public AquireFriendPermissionPopupMode PopupMode { get; set; }

        /// <summary>
        /// Asks for the permission that follows the reason: after the daily gift, the email
        /// reminder asks for the email. Completes with the player's answer.
        /// </summary>
        public Task<AquireFrindPermissionResult> ExecuteAsync(ConnectFriendReason reason)
        {
            // Any other reason leaves PopupMode as it was, default or set by the caller.
            if (reason == ConnectFriendReason.SLOT_GIFT)
            {
                PopupMode = AquireFriendPermissionPopupMode.Email;
            }
            return Result;
        }

        public AquirePermissionController(ISocialNetwork socialNetwork, UIFactory uiFactory, ExecutionStrategies executionStrategies, EmailReminderSettings settings)
        {
            _socialNetwork = socialNetwork;
            _uiFactory = uiFactory;
            _executionStrategies = executionStrategies;
            _settings = settings;
        }

        protected override void OnInitialize()
        {
            var popup = _uiFactory.CreateAndInitialize<PermissionRequire>();

            var source = "friends";

            var permission = SocialNetworkPermission.FriendsPermission;

            // A mode other than LevelUp or Email keeps the friends permission and the popup's
            // default layout.
            switch (PopupMode)
            {
                case AquireFriendPermissionPopupMode.LevelUp:
                    popup.Mode_Mode2();
                    break;
                case AquireFriendPermissionPopupMode.Email:
                    source = "email";
                    permission = SocialNetworkPermission.Email;
                    popup.Mode_Mode3();
                    break;
            }

            popup.NextCommand = async () =>
            {

                // Without a connection the request is retried behind a popup tied to this
                // controller's view context and stop token.
                var granted = await Exec.AsyncBlock(() => _socialNetwork.AcquirePermission(source, permission))
                  .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, false, StopToken))
                  .Build();

                Complete(granted ? AquireFrindPermissionResult.Granted : AquireFrindPermissionResult.Rejected);
            };

            _popup = new PopupContract<Unit>(popup);
        }

        protected override async void OnStart()
        {
            await ViewContext.Show(_popup, StopToken);

            // The reminder counts as seen for the session whatever the player chose.
            if (PopupMode == AquireFriendPermissionPopupMode.Email)
            {
                _settings.HasSeenEmailReminderInSession = true;
            }

            // When the next command has already completed with the player's answer, this call
            // comes after it.
            Complete(AquireFrindPermissionResult.Rejected);
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
            _popup?.Dispose();
        }
    }
}
