/*
 * Runs the gift share flow according to the session's login mode. Players not logged in through
 * Facebook get the registration reminder controller, configured with a popup from
 * GenerateRegistrationInfoPopup and the current Sharing. If that controller is cancelled or
 * returns false and the sharing is an ISharingLobbyAnimation, the room scroll command runs on the
 * alive controller. Players logged in through Facebook go straight to ShareSafe. A finally block
 * completes the controller with Unit.Nothing on every path, so callers learn nothing about the
 * outcome.
 */
using System;
using SOLMETOR.Areas.MachineScreen.UnlockGame;
using SOLMETOR.Arena;
using Communicator.Core;
using Core;
using Core.Controllers.Infra;
using Evtero;
using Evtero.Scene.V2;
using RemoteResources;
using SF.Common.Controllers.Infra;
using SOLMETOR.Sharing;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Controller;
using BRITEVEX.Shared.Gifts.Facade;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Settings;
using SF.Common.UI;
using BRITEVEX.Shared.RegistrationReminders;

namespace UI.Common
{
    public class SOLMETORShareGiftController : ShareGiftController
    {
        private readonly UIFactory _uiFactory;
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly GameSession _gameSession;
        private readonly ControllerFactory _controllerContext;
        private readonly AppSettings _appSettings;
        private readonly IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;
        private readonly AuthAliveController _authAliveController;
        /// <summary>
        /// Fetched once from the command factory in the constructor and reused for every start.
        /// </summary>
        private RoomScrollEventCommand _roomScrollEventCommand;

        public SOLMETORShareGiftController(UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, GiftSharingManager sharingManager, GameSession gameSession, ControllerFactory controllerContext, AppSettings appSettings, IRemoteResourceManager<int, RemoteResource> remoteResourceManager, AuthAliveController authAliveController, CommandFactory commandFactory)
            : base(loadingOverlayFactory, sharingManager, gameSession, controllerContext)
        {
            _uiFactory = uiFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
            _gameSession = gameSession;
            _controllerContext = controllerContext;
            _appSettings = appSettings;
            _remoteResourceManager = remoteResourceManager;
            _authAliveController = authAliveController;

            _roomScrollEventCommand = commandFactory.Get<RoomScrollEventCommand>();
        }

        /// <summary>
        /// The try/finally makes sure Complete runs even if an awaited step throws, which matters
        /// because an async void method has no task for the caller to observe.
        /// </summary>
        protected override async void OnStart()
        {
            try
            {
                if (_gameSession.LoginMode != LoginMode.FacebookLogin)
                {
                    // The configure lambda sets Popup and Sharing before the child starts, since
                    // the child's OnStart reads both.
                    var result = await this.CreateAndAddController<SOLMETORRegistrationInfoPopupController, bool>(_controllerContext, _loadingOverlayFactory, c =>
                        {
                            c.Popup = GenerateRegistrationInfoPopup(this.Sharing);
                            c.Sharing = this.Sharing;
                        }, showGameUI: true);

                    // The || short-circuits, so Result is read only when the child was not
                    // cancelled. False covers a duplicate reminder, a close, and a details popup
                    // that did not complete.
                    if ((result.IsCancelled || !result.Result) && Sharing is ISharingLobbyAnimation)
                    {
                        // The ?. operator skips the lookup when no alive-controller source was
                        // injected, and a null result skips the scroll command.
                        var aliveController = _authAliveController?.GetAliveController();
                        if (aliveController != null)
                        {
                            // The cast repeats the type test made above on the same Sharing value.
                            _roomScrollEventCommand.Execute(aliveController, ((ISharingLobbyAnimation)Sharing).Result, _appSettings, _remoteResourceManager);
                        }
                    }
                }
                else
                {
                    // ShareSafe runs only on the Facebook path. The reminder path never shares.
                    await ShareSafe();
                }
            }
            finally
            {
                this.Complete(Evtero.Unit.Nothing);
            }
        }

        /// <summary>
        /// Each button closes the popup with its own result, and those results choose the branches
        /// in the reminder controller. The handlers are assigned with =, so any earlier handler is
        /// replaced.
        /// </summary>
        private Popup<RegistrationInfoPopupResult> GenerateRegistrationInfoPopup(SharingBase sharing)
        {
            var control = _uiFactory.CreateAndInitialize<FBConnectReminder>();
            var popup = new PopupContract<RegistrationInfoPopupResult>(control);
            control.WhyconnectCommand = () =>
            {
                popup.DoClose(RegistrationInfoPopupResult.Whyconnect);
            };
            control.ConnectCommand = () =>
            {
                popup.DoClose(RegistrationInfoPopupResult.Connect);
            };
            // Mode2 is sent for every sharing. A BonanzaBonusSharing then gets a second event
            // switching to Mode0, so the last event sent decides the look.
            control.Mode_Mode2();
            if (sharing is BonanzaBonusSharing)
            {
                control.Mode_Mode0();
            }

            return popup;
        }
    }
}
