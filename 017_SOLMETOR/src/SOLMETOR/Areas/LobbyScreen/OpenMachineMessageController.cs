/*
 * Handles an in-app message that asks to open a machine. The game id comes from the message's
 * act_data, and the controller completes with that id. OnStart looks the game up. For a
 * non-embedded game that is either not downloaded or locked, it scrolls the lobby to the game and
 * waits briefly, and for an unlocked game it also subscribes to progress-state changes. It then
 * asks the alive controller to launch the game. Without a subscription the controller completes at
 * the end of OnStart; otherwise completion waits for OnProgressStateChanged. OnStop removes any
 * remaining subscription.
 */
using System;
using System.Threading.Tasks;
using SOLMETOR.Arena;
using RemoteResources;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Navigation.Controller;
using BRITEVEX.Shared.Navigation.Events;
using XLog;

namespace SOLMETOR.Areas.LobbyScreen
{
    public class OpenMachineMessageController : ControllerWithResultBase<int>
    {

        private readonly GameSession _gameSession;
        private readonly ControllerFactory _controllerFactory;
        private readonly IOverlayFactory _overlayFactory;
        private readonly IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;
        private readonly AuthAliveController _authAliveController;

        public OpenMachineMessageController(GameSession gameSession, ControllerFactory controllerFactory, IOverlayFactory overlayFactory, IRemoteResourceManager<int, RemoteResource> remoteResourceManager, AuthAliveController authAliveController)
        {
            _gameSession = gameSession;
            _controllerFactory = controllerFactory;
            _overlayFactory = overlayFactory;
            _remoteResourceManager = remoteResourceManager;
            _authAliveController = authAliveController;
        }

        protected override void OnInitialize()
        {

        }

        /// <summary>
        /// This starts at the default value of ProgressState and holds the previous state seen by
        /// OnProgressStateChanged. It is not seeded from the game, so the first change is compared
        /// against that default.
        /// </summary>
        private ProgressState _currentState;
        private GameModel _gameModel;
        /// <summary>
        /// Message must be set before the controller starts, because OnStart reads act_data from
        /// it.
        /// </summary>
        public UserMessage Message;
        /// <summary>
        /// Holds the parsed game id. It stays 0 when act_data is not an integer, and that 0 is then
        /// what Complete receives.
        /// </summary>
        private int _id;

        protected override async void OnStart()
        {
            if (Int32.TryParse(Message.act_data, out _id))
            {
                var game = _gameSession.Games.GetById(_id);
                if (game == null)
                {
                    Log.Warn("InApp with OpenMachine #" + _id + " cannot be processed. No such game found.");
                }
                else
                {
                    var status = _remoteResourceManager.GetStatus(game.GameId);
                    // Embedded games, and games that are already downloaded and unlocked, skip the
                    // scroll and the wait and go straight to launching.
                    if (!game.IsEmbedded && (!status.IsDownloaded || game.IsLocked))
                    {
                        _authAliveController.DispatchEvent(new ScrollToGameEvent(game));
                        // If StopToken is cancelled, the delay ends early and the exception is
                        // swallowed, so the steps after it still run.
                        try
                        {
                            //задержка для того, чтобы пользователь успел прочитать сообщение и за время пока ему открывается игра
                            await Task.Delay(200, StopToken);
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        // Only unlocked games are watched. For a locked game the launch is still
                        // requested, but the controller completes as soon as that launch finishes.
                        if (!game.IsLocked)
                        {
                            _gameModel = game;
                            _gameModel.ProgressStateChanged += OnProgressStateChanged;
                        }
                    }
                    // When no alive controller is returned, nothing is launched. Completion still
                    // follows the check below, so a watched game keeps waiting for a state change.
                    var controller = _authAliveController.GetAliveController();
                    if (controller != null)
                    {
                        await controller.CreateAndAddController<GameLaunchController, Evtero.Unit>(_controllerFactory, _overlayFactory, c =>
                        {
                            c.Game = new GameIconViewModel { GameModel = game };
                                c.LaunchSource = GameLaunchSource.OpenMachineMessages;
                        }, null, null, false);
                    }
                }
            }
            // This point is reached only after the awaited launch controller finishes, so a
            // non-watched message completes after the launch flow and not before it.
            if (_gameModel == null)
            {
                Complete(_id);
            }
        }

        private void OnProgressStateChanged()
        {
            var oldState = _currentState;
            _currentState = _gameModel.ProgressState;
            // For example, TotalAbsence to ReadyToWork counts as canOpen, which dispatches
            // SwitchGameEvent and completes. ImminentAuthorization to ReadyToLoad only completes.
            // Any other pair just updates _currentState and keeps listening.
            var canOpen = (oldState == ProgressState.ImminentAuthorization && _currentState == ProgressState.ReadyToWork) || (oldState == ProgressState.TotalAbsence && _currentState == ProgressState.ReadyToWork);
            var canLoad = oldState == ProgressState.ImminentAuthorization && _currentState == ProgressState.ReadyToLoad;
            if (canOpen)
            {
                _authAliveController.DispatchEvent(new SwitchGameEvent(_gameModel));
            }
            if (canOpen || canLoad)
            {
                // Unsubscribing before Complete means a later state change cannot complete the
                // controller a second time.
                _gameModel.ProgressStateChanged -= OnProgressStateChanged;
                Complete(_id);
            }
        }

        /// <summary>
        /// Drops the handler when the controller stops before the game reached a usable state.
        /// </summary>
        protected override void OnStop()
        {
            if (_gameModel != null)
            {
                _gameModel.ProgressStateChanged -= OnProgressStateChanged;
            }
        }

        protected override void OnDispose()
        {

        }

        protected static Logger Log = LogManager.Default.GetLogger("OpenMachineMessageController");

    }
}
