/*
 * Chooses which unlock popup to run for a game and passes its destination up as this controller's
 * result. In Room mode it runs UnlockedNewRoomPopupController, and in every other mode it runs
 * UnlockedFeaturedGamePopupController. Both child controllers receive Game and
 * OpenInRoomRemainTime through a configure callback before they start. If the child's result is
 * not completed, this controller completes with a None destination instead.
 */
using System;
using System.Threading.Tasks;
using SOLMETOR.Core.Extensions;
using Core;
using Core.Controllers.Infra.Events;
using Evtero;
using Evtero.Scene.V2;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Settings;
using SF.Common.UI;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Shared;
using UI.Common;
using Communicator.Core;
using SOLMETOR.Sharing;
using SF.Common.Controllers.Infra;

namespace SOLMETOR.Areas.MachineScreen.UnlockedNewRoom
{
    public class HandleRoomUnlockedController : ControllerWithResultBase<NewRoomUnlockedPopupDestination>
    {
        private readonly CommandFactory _commandFactory;
        private readonly GameSession _gameSession;
        private readonly UIFactory _uiFactory;
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly ControllerFactory _controllerContext;
        private readonly SyncGamesInfoCommand _syncGamesInfoCommand;
        private readonly SessionEventAggregator _sessionEventAggregator;

        /// <summary>
        /// Game, OpenInRoomRemainTime and Mode must be set before start, because HandleRoomUnlocked
        /// reads them only then.
        /// </summary>
        public GameModel Game { get; set; }
        public long OpenInRoomRemainTime { get; set; }
        public HandleRoomUnlockedControllerMode Mode { get; set; }

        public HandleRoomUnlockedController(CommandFactory commandFactory, GameSession gameSession, UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, ControllerFactory controllerContext
            ,SessionEventAggregator sessionEventAggregator)
        {
            _commandFactory = commandFactory;
            _gameSession = gameSession;
            _uiFactory = uiFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
            _controllerContext = controllerContext;
            _syncGamesInfoCommand = _commandFactory.Get<SyncGamesInfoCommand>();
            _sessionEventAggregator = sessionEventAggregator;
        }

        protected override void OnInitialize()
        {
        }

        /// <summary>
        /// Declared async void, so the caller learns of the outcome only through Complete.
        /// </summary>
        protected override async void OnStart()
        {
            var popupRes = await HandleRoomUnlocked();
            if (popupRes.IsCompleted)
            {
                Complete(popupRes.Result);
            }
            else
            {
                // A cancelled or otherwise incomplete child result becomes None rather than Close.
                Complete(new NewRoomUnlockedPopupDestination(NewRoomUnlockedPopupDestinationType.None));
            }

        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
        }

        /// <summary>
        /// Each branch creates a child controller through CreateAndAddController and awaits its
        /// result, so this method returns only when the child popup has finished.
        /// </summary>
        private async Task<OperationResult<NewRoomUnlockedPopupDestination>> HandleRoomUnlocked()
        {
            // Room is the only mode checked explicitly; any other value falls through to the
            // featured-game popup.
            if (Mode == HandleRoomUnlockedControllerMode.Room)
            {
                return
                    await
                        this.CreateAndAddController<UnlockedNewRoomPopupController, NewRoomUnlockedPopupDestination>(
                            _controllerContext, _loadingOverlayFactory,
                            (c) =>
                            {
                                // The lambda runs on the new child controller, copying the unlock
                                // details into it before it shows anything.
                                c.UnlockedGame = Game;
                                c.OpenInRoomRemainTime = OpenInRoomRemainTime;
                            });

            }
            else
            {
                return
                    await
                        this
                            .CreateAndAddController
                            <Areas.MachineScreen.UnlockedFeaturedGame.UnlockedFeaturedGamePopupController,
                                NewRoomUnlockedPopupDestination
                                >(_controllerContext, _loadingOverlayFactory
                                  ,
                                (c) =>
                                  {
                                      c.UnlockedGame = Game;
                                      c.OpenInRoomRemainTime = OpenInRoomRemainTime;
                                  });
            }
        }
    }
}
