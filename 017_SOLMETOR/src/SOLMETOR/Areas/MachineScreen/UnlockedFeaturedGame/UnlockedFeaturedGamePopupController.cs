/*
 * Runs the unlocked featured game popup as a controller and turns the command's outcome into the
 * controller's result. OnStart passes UnlockedGame and OpenInRoomRemainTime, which must be set
 * before start, to ShowUnlockedFeaturedGameCommand. It then maps the returned destination and
 * raises a sharing event when the player chose to share. Any exception is logged and completes the
 * controller with None.
 */
using System;
using SOLMETOR.Areas.MachineScreen.UnlockedNewRoom;
using SOLMETOR.Sharing;
using Communicator;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Settings;
using Communicator.Core;

namespace SOLMETOR.Areas.MachineScreen.UnlockedFeaturedGame
{
    public class UnlockedFeaturedGamePopupController : ControllerWithResultBase<NewRoomUnlockedPopupDestination>
    {
        private readonly CommandFactory _commandFactory;
        private readonly GameSession _gameSession;
        private readonly UIFactory _uiFactory;
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly ControllerFactory _controllerContext;
        private readonly ShareSettings _shareSettings;
        private readonly ShowUnlockedFeaturedGameCommand _showUnlockedFeaturedGameCommand;
        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("UnlockedFeaturedGamePopupController");
        public GameModel UnlockedGame { get; set; }
        public long OpenInRoomRemainTime { get; set; }

        public UnlockedFeaturedGamePopupController(CommandFactory commandFactory, GameSession gameSession, UIFactory uiFactory, IOverlayFactory loadingOverlayFactory,
            ControllerFactory controllerContext, ShareSettings shareSettings)
        {
            _commandFactory = commandFactory;
            _gameSession = gameSession;
            _uiFactory = uiFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
            _controllerContext = controllerContext;
            _shareSettings = shareSettings;

            // The command is taken from the factory once at construction and reused by OnStart.
            _showUnlockedFeaturedGameCommand = commandFactory.Get<ShowUnlockedFeaturedGameCommand>();
        }

        protected override void OnDispose() { }

        protected override void OnInitialize() { }

        /// <summary>
        /// OnStart is async void, so the catch below keeps a failure from escaping and still
        /// completes the controller, which means a result is delivered.
        /// </summary>
        protected override async void OnStart()
        {
            try
            {
                var res = await _showUnlockedFeaturedGameCommand.Execute(ViewContext, StopToken, UnlockedGame, OpenInRoomRemainTime);
                // A result that did not complete maps to type Close.
                if (!res.IsCompleted)
                {
                    Complete(new NewRoomUnlockedPopupDestination(NewRoomUnlockedPopupDestinationType.Close));
                    return;
                }

                if (res.Result.Type == NewRoomUnlockedPopupDestinationType.ShowGameAndShare)
                {
                    // Guest status is read before the sharing event is dispatched, and it decides
                    // what follows that event.
                    var isGuest = _gameSession.LoginMode == LoginMode.GuestFB;

                    // The bubbling event carries the game name, the id and the full command
                    // result.
                    DispatchBubblingEvent(new BRITEVEX.Machines.Controllers.Events.GiftSharingEvent(new SOLMETORMachineUnlockSharing(UnlockedGame.Name, UnlockedGame.GameId, res)));
                    // Logged-in players end with None after sharing; guests fall through and
                    // complete with the original ShowGameAndShare destination.
                    if (!isGuest)
                    {
                        Complete(new NewRoomUnlockedPopupDestination(NewRoomUnlockedPopupDestinationType.None));
                        return;
                    }
                }

                Complete(res.Result);
            }
            catch (Exception ex)
            {
                Log.Warn("Failed to handle casino/room unlock", ex);
                Complete(new NewRoomUnlockedPopupDestination(NewRoomUnlockedPopupDestinationType.None));
            }
        }

        protected override void OnStop() { }
    }
}
