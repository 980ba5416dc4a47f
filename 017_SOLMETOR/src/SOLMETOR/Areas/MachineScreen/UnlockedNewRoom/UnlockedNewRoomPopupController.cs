/*
 * Runs ShowUnlockedNewRoomCommand and turns its outcome into this controller's result. When the
 * player chose ShowAndShare, it dispatches a bubbling GiftSharingEvent that carries the room id,
 * the room name and the command result. It then completes with that result only for Facebook
 * logins, and with None for every other login. A Show result passes through unchanged, an
 * incomplete result becomes Close, and any exception is logged and becomes None.
 */
using System;
using System.Linq;
using Communicator.Core;
using Core;
using Core.Controllers.Infra.Events;
using Evtero;
using Evtero.Scene.V2;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Machines.Controllers.Events;
using SOLMETOR.Sharing;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared.Settings;
using UI.Common;

namespace SOLMETOR.Areas.MachineScreen.UnlockedNewRoom
{
    public class UnlockedNewRoomPopupController : ControllerWithResultBase<NewRoomUnlockedPopupDestination>
    {
        private static XLog.Logger Log = XLog.LogManager.Default.GetLogger("UnlockedNewRoomPopupController", null);

	    /// <summary>
	    /// Must be set before start, because OnStart reads its Room and passes the whole model to
	    /// the command.
	    /// </summary>
	    public GameModel UnlockedGame;

		private readonly CommandFactory _commandFactory;
        private readonly GameSession _gameSession;
        private readonly UIFactory _uiFactory;
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly ControllerFactory _controllerContext;
	    private readonly ShareSettings _shareSettings;
        private readonly ShowUnlockedNewRoomCommand _showUnlockedNewRoomCommand;

        public long OpenInRoomRemainTime { get; set; }

        public UnlockedNewRoomPopupController(CommandFactory commandFactory, GameSession gameSession, UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, ControllerFactory controllerContext, ShareSettings shareSettings)
        {
            _commandFactory = commandFactory;
            _gameSession = gameSession;
            _uiFactory = uiFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
            _controllerContext = controllerContext;
            _shareSettings = shareSettings;
            _showUnlockedNewRoomCommand = commandFactory.Get<ShowUnlockedNewRoomCommand>();
        }

        protected override void OnDispose()
        {
        }

        protected override void OnInitialize()
        {
        }

        protected override async void OnStart()
        {
            try
            {
                var okResult = await _showUnlockedNewRoomCommand.Execute(ViewContext, StopToken, UnlockedGame, OpenInRoomRemainTime);
                if (okResult.IsCompleted)
                {
                    if (okResult.Result.Type == NewRoomUnlockedPopupDestinationType.ShowAndShare)
                    {
                        // Only a Facebook login keeps the ShowAndShare destination; every other
                        // login mode completes with None.
                        bool isLoyalVIPPlayer = _gameSession.LoginMode == LoginMode.Facebook;

                        // Uses the same first-game-in-room lookup as the command, so it gives the
                        // same room name.
                        string roomname = _gameSession.Games.AllGamesInRoom(UnlockedGame.Room).First().Name;

                        // The sharing event is dispatched before Complete, whatever the login
                        // mode.
                        DispatchBubblingEvent(new GiftSharingEvent(new SOLMETOREnterCasinoSharing(UnlockedGame.Room, roomname, okResult)));
                        if (!isLoyalVIPPlayer)
                        {
                            Complete(new NewRoomUnlockedPopupDestination(NewRoomUnlockedPopupDestinationType.None));
                        }
                        else
                        {
                            Complete(okResult.Result);
                        }
                    }
                    else
                    {
                        Complete(okResult.Result);
                    }
                }
                else
                {
                    Complete(new NewRoomUnlockedPopupDestination(NewRoomUnlockedPopupDestinationType.Close));
                }

            }
            catch (Exception e)
            {
                Log.Warn("Failed to handle casino/room unlock", e);
                Complete(new NewRoomUnlockedPopupDestination(NewRoomUnlockedPopupDestinationType.None));
            }
        }

        protected override void OnStop()
        {
        }
    }
}
