/*
 * Decides what happens when the player opens a game from its icon, and completes with Unit.Nothing
 * on every path. OnStart checks the game model's flags in a fixed order and either shows a tooltip
 * or popup, runs a child purchase controller, or goes on to LaunchGameFlow. LaunchGameFlow starts
 * embedded or downloaded games by dispatching a SwitchGameEvent, or has the remote resource
 * manager queue, prioritize or update the game's bundle depending on its status and the network
 * type. Callers set Game, and optionally IsFreeSpinsMode and LaunchSource, before the controller
 * starts.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Core.Network;
using Evtero;
using RemoteResources;
using SF.Common.Controllers.Infra;
using SF.Common.Env;
using SF.Common.Network;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Navigation.Events;
using BRITEVEX.Shared.Payments.Controller;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Tournamania;
using BRITEVEX.Shared.UI;

namespace BRITEVEX.Shared.Navigation.Controller
{
    public class GameLaunchController : ControllerWithResultBase
    {
        private readonly RenvatraAnalytics _analytics;
        private readonly UIFactory _uiFactory;
        private readonly GamerSettings _gamerSettings;
        private readonly IRemoteResourceManager<int, Machines.Logic.RemoteResource> _remoteResourceManager;
        private readonly ProgressReporter<int> _progressReporter;
        private readonly INetworkConnectionManager _netwrokConnectionManager;
        private readonly IOverlayFactory _overlayFactory;
        private readonly GameSession _gameSession;
        private readonly LoyaltyService _loyaltyService;
        private readonly ITournamaniaService _tournamaniaService;
        private readonly ControllerFactory _controllerContext;
        private readonly IMachineTable _machineTable;
        private readonly IDeviceInfo _deviceInfo;
        private readonly IGenericPopupControllerUIFactory _controllerUIFactory;
        private readonly IUnderMaintanancePopupControllerUIFactory _underMaintanancePopupControllerUIFactory;
        private readonly IUpdatePopupControllerUIFactory _updatePopupControllerUIFactory;
        private readonly IApplicationMarketplace _applicationMarketplace;
        private readonly IErrorsUIFactory _errorsUiFactory;

        /// <summary>
        /// Game must be set before start, since OnStart dereferences Game.GameModel immediately.
        /// IsFreeSpinsMode only affects the gift-coming-soon and pay-to-unlock check in OnStart.
        /// </summary>
        public bool IsFreeSpinsMode;
        public GameIconViewModel Game;

        /// <summary>
        /// Only the Tournamania value is checked, in StartGame, to open the Tournamania panel on
        /// switching.
        /// </summary>
        public GameLaunchSource LaunchSource;

        #region Initialization

        public GameLaunchController(RenvatraAnalytics analytics,
            UIFactory uiFactory,
            GamerSettings gamerSettings,
            IRemoteResourceManager<int, Machines.Logic.RemoteResource> remoteResourceManager,
            ProgressReporter<int> progressReporter,
            INetworkConnectionManager netwrokConnectionManager, IOverlayFactory overlayFactory,
            GameSession gameSession,
            LoyaltyService loyaltyService,
            ITournamaniaService tournamaniaService,
            ControllerFactory controllerContext,
            IMachineTable machineTable,
            IDeviceInfo deviceInfo,
            IGenericPopupControllerUIFactory controllerUIFactory,
            IUnderMaintanancePopupControllerUIFactory underMaintanancePopupControllerUIFactory,
            IUpdatePopupControllerUIFactory updatePopupControllerUIFactory,
            IApplicationMarketplace applicationMarketplace,
            IErrorsUIFactory errorsUiFactory)
        {
            _analytics = analytics;
            _uiFactory = uiFactory;
            _gamerSettings = gamerSettings;
            _remoteResourceManager = remoteResourceManager;
            _progressReporter = progressReporter;
            _netwrokConnectionManager = netwrokConnectionManager;
            _overlayFactory = overlayFactory;
            _gameSession = gameSession;
            _loyaltyService = loyaltyService;
            _tournamaniaService = tournamaniaService;
            _controllerContext = controllerContext;
            _machineTable = machineTable;
            _deviceInfo = deviceInfo;
            _controllerUIFactory = controllerUIFactory;
            _underMaintanancePopupControllerUIFactory = underMaintanancePopupControllerUIFactory;
            _updatePopupControllerUIFactory = updatePopupControllerUIFactory;
            _applicationMarketplace = applicationMarketplace;
            _errorsUiFactory = errorsUiFactory;
        }

        #endregion

        #region Controller Lifecycle

        protected override void OnInitialize()
        {
        }

        /// <summary>
        /// async void, so the lifecycle caller cannot await it; the controller's end is signalled
        /// only through the Complete calls in each branch. The branches are ordered, so a game that
        /// is both in maintenance and featured, and not caught earlier, shows the maintenance
        /// popup.
        /// </summary>
        protected async override void OnStart()
        {
            var game = Game.GameModel;

            if (game.AppUpdateRequired)
            {
                var shouldUpdate = await ShouldForceAppUpdate();
                if (shouldUpdate)
                {
                    _applicationMarketplace.OpenUpdatePage();
                }

                // The game is not launched here, whether or not the player accepted the store
                // update.
                Complete(Unit.Nothing);
            }
            else if (IsFreeSpinsMode && (game.IsGiftComingSoon || game.IsPayToUnlock))
            {
                // In free spins mode, games that are gift-coming-soon or pay-to-unlock close
                // silently, before any unlock check below.
                Complete(Unit.Nothing);
            }
            else if (game.IsComingSoon)
            {
                Complete(Unit.Nothing);
            }
            else if (game.IsMaintenance)
            {
                _analytics.TrackUI("/launch-game/under-maintenance/");
                await this.CreateAndShowPopup(_overlayFactory, () => _underMaintanancePopupControllerUIFactory.CreateMaintanancePopup(), ViewContext);
                Complete(Unit.Nothing);
            }
            else if (game.IsFeatured)
            {
                // Featured games unlock by player level alone; for example
                // UnlockedAsFeaturedFromLevel 20 with player level 15 shows the tooltip "FROM
                // LEVEL 20".
                if (game.UnlockedAsFeaturedFromLevel <= _gameSession.UserInfo.level)
                {
                    await CheckFacebookUnlockFlow();
                }
                else
                {
                    Game.ShowTooltip($"FROM LEVEL {Game.GameModel.UnlockedAsFeaturedFromLevel}");
                    Complete(Unit.Nothing);
                }
            }
            else if (game.IsUnlockedByPay)
            {
                await CheckFacebookUnlockFlow();
            }
            else if (game.CanBeOpenedByLevel || game.CanBeOpenedByTier)
            {
                // Level is tried first, then tier, then paying. Example: required level 10, player
                // level 7, required tier 2, SocialStatus casting to 1, not pay-to-unlock: the
                // tooltip reads "FROM LEVEL 10", not the tier, because this level branch was
                // entered.
                if (game.CanBeOpenedByLevel)
                {
                    if (game.UnlockedAsRegularFromLevel <= _gameSession.UserInfo.level)
                    {
                        await CheckFacebookUnlockFlow();
                    }
                    else if (game.CanBeOpenedByTier)
                    {
                        // SocialStatus is compared as its integer value, so tier checks depend on
                        // the enum's numeric order.
                        if (game.UnlockedFromTier <= (int)_loyaltyService.SocialStatus)
                        {
                            await CheckFacebookUnlockFlow();
                        }
                        else if (game.IsPayToUnlock)
                        {
                            await PayToUnlockFlow();
                        }
                        else
                        {
                            Game.ShowTooltip($"FROM LEVEL {Game.GameModel.UnlockedAsRegularFromLevel}");
                            Complete(Unit.Nothing);
                        }
                    }
                    else if (game.IsPayToUnlock)
                    {
                        await PayToUnlockFlow();
                    }
                    else
                    {
                        Game.ShowTooltip($"FROM LEVEL {Game.GameModel.UnlockedAsRegularFromLevel}");
                        Complete(Unit.Nothing);
                    }
                }
                else if (game.CanBeOpenedByTier)
                {
                    if (game.UnlockedFromTier <= (int)_loyaltyService.SocialStatus)
                    {
                        await CheckFacebookUnlockFlow();
                    }
                    else if (game.IsPayToUnlock)
                    {
                        await PayToUnlockFlow();
                    }
                    else
                    {
                        // Only games that cannot be opened by level get a tier tooltip, using the
                        // upper-cased name from GetTierName.
                        var tierName = _loyaltyService.GetTierName(game.UnlockedFromTier);
                        Game.ShowTooltip($"FROM {tierName.ToUpperInvariant()} STATUS");
                        Complete(Unit.Nothing);
                    }
                }
            }
            else if (game.IsPayToUnlock)
            {
                await PayToUnlockFlow();
            }
            else
            {
                // Games with none of the flags above complete without launching.
                Complete(Unit.Nothing);
            }
        }

        /// <summary>
        /// Runs BuyMachineUnlockController as a child controller for this game; a purchase that
        /// does not complete just completes this controller. The game launches only when the result
        /// is both unlocked and PlayNow, while an unlock without PlayNow still updates the model.
        /// </summary>
        private async Task PayToUnlockFlow()
        {
            _analytics.TrackUI($"/pay-to-unlock/{Game.GameModel.Name}/unlock-now-button/");
            var result = await this.CreateAndAddController<BuyMachineUnlockController, MachineUnlockResult>(
                _controllerContext, _overlayFactory,
                c => c.Game = Game.GameModel);

            if (result.IsCompleted)
            {
                var unlockResult = result.Result;

                if (unlockResult.IsUnlocked)
                {
                    OnGameUnlockedByPay();
                }

                if (unlockResult.IsUnlocked && unlockResult.PlayNow)
                {
                    await CheckFacebookUnlockFlow();
                }
                else
                {
                    Complete(Unit.Nothing);
                }
            }
            else
            {
                Complete(Unit.Nothing);
            }
        }

        private async Task CheckFacebookUnlockFlow()
        {
            // Games flagged IsFacebookUnlock complete here without launching; every other game
            // reaching this point continues to LaunchGameFlow.
            if (Game.GameModel.IsFacebookUnlock)
            {
                Complete(Unit.Nothing);
            }
            else
            {
                await LaunchGameFlow();
            }
        }

        private async void OnConnectToFacebookClicked()
        {
            var loginResult = await this.CreateAndAddController<SocialNetworkLoginController, SocialNetworkUserInfo>(
                _controllerContext,
                _overlayFactory,
                c =>
                {
                    c.StandaloneAccountInfo = new AccountInfo(_gameSession.Session, _gameSession.UserInfo);
                    c.Source = "unlock_game";
                });

            if (loginResult.IsCompleted && loginResult.Result != null)
            {
                _analytics.TrackUI("/fconnect/from-unlock-game/");
                DispatchBubblingEvent(new LoginEvent(loginResult.Result));
                Complete(Unit.Nothing);
            }
        }

        /// <summary>
        /// Flips the model from pay-to-unlock to unlocked-by-pay and refreshes it before the scan
        /// below, so the game's new state is in place when the scan runs.
        /// </summary>
        private void OnGameUnlockedByPay()
        {
            var gameModel = Game.GameModel;
            gameModel.IsPayToUnlock = false;
            gameModel.IsUnlockedByPay = true;
            gameModel.Refresh();

            // Collects ids of games that are available, not embedded, and for which IsUnlocked
            // returns false at the player's current level and social status, then hands that list
            // to the remote resource manager.
            var unlockedGamesIds =
                _gameSession.Games.All
                    .Where(g =>
                        g.IsAvailable &&
                        !g.IsEmbedded &&
                        !g.IsUnlocked(_gameSession.UserInfo.level, _loyaltyService.SocialStatus))
                    .ToList()
                    .Select(r => r.GameId)
                    .ToList();

            _remoteResourceManager.ProcessNewUnlockedBundles(unlockedGamesIds);
        }

        private async Task LaunchGameFlow()
        {
            var game = Game.GameModel;

            // Status is read once and every branch below uses this snapshot, while IsDownloaded is
            // queried separately.
            var resourceStatus = _remoteResourceManager.GetStatus(game.GameId);

            if (game.IsEmbedded) // we don't need to download or check update for embedded games
            {
                StartGame();
            }
            else if (!resourceStatus.IsDownloading)
            {
                // A bundle that is already downloading falls through to Complete with no action; a
                // queued one is moved up.
                if (resourceStatus.IsInQueue)
                {
                    _remoteResourceManager.DownloadOrPrioritize(game.GameId);
                }
                else if (_remoteResourceManager.IsDownloaded(game.GameId))
                {
                    // startLaunching ends true only when the player accepted the update and Update
                    // returned true; the game is then not started because the update is under way.
                    // If the player declines, dismisses the popup, or Update returns false, the
                    // installed version starts.
                    var startLaunching = false;

                    if (resourceStatus.HasUpdate)
                    {
                        startLaunching = await ShouldMachineUpdate();
                        if (startLaunching)
                        {
                            startLaunching = _remoteResourceManager.Update(game.GameId);
                        }
                    }

                    if (!startLaunching)
                    {
                        StartGame();
                    }
                }
                else if (resourceStatus.IsPending || resourceStatus.IsDelayed)
                {
                    var prioritize = false;
                    var allowedOn3G = false;
                    // Pending or delayed bundles depend on the connection: none shows the
                    // lost-connection popup and downloads nothing; WiFi prioritizes with cellular
                    // allowed; cellular prioritizes a delayed bundle with cellular allowed,
                    // otherwise asks ShouldDownload, which returns true, leaving allowedOn3G
                    // false; other types act only on delayed bundles.
                    var connectionType = _netwrokConnectionManager.ConnectionInfo.NetworkConnection;

                    switch (connectionType)
                    {
                        case NetworkConnection.None:
                        {
                            await ShowConnectionLostPopup(game);
                            break;
                        }
                        case NetworkConnection.WiFi:
                        {
                                prioritize = true;
                                allowedOn3G = true;
                            break;
                        }
                        case NetworkConnection.WWAN:
                        {
                            // downloading has been delayed -> download it without any popups
                            if (resourceStatus.IsDelayed)
                            {
                                    prioritize = true;
                                    allowedOn3G = true;
                            }
                            else
                            {
                                prioritize = await ShouldDownload();
                            }
                            break;
                        }
                        default:
                        {
                            if (resourceStatus.IsDelayed)
                            {
                                prioritize = true;
                                allowedOn3G = true;
                            }
                            break;
                        }
                    }

                    if (prioritize)
                    {
                        _remoteResourceManager.DownloadOrPrioritize(game.GameId, allowedOn3G);

                        if (!game.IsFeatured)
                        {
                            // After a non-featured game is prioritized, the first queued featured
                            // game is prioritized too, with the same cellular flag.
                            PrioritizeFeaturedInQueue(allowedOn3G);
                        }
                    }
                }
            }

            // Reached on every path of this method, including after StartGame, which does not
            // complete the controller itself.
            Complete(Unit.Nothing);
        }

        /// <summary>
        /// Walks the session's games in order and prioritizes only the first featured game whose
        /// bundle is in the queue; the break stops after one, and nothing happens if none is
        /// queued.
        /// </summary>
        public void PrioritizeFeaturedInQueue(bool allowedOn3G)
        {
            foreach (var gameModel in _gameSession.Games.All)
            {
                if (gameModel.IsFeatured)
                {
                    if (_remoteResourceManager.GetStatus(gameModel.GameId).IsInQueue)
                    {
                        _remoteResourceManager.DownloadOrPrioritize(gameModel.GameId, allowedOn3G);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Remembers the game id in a separate setting for classic-room games, looks up its
        /// contest, and dispatches a bubbling SwitchGameEvent carrying the model and contest id.
        /// </summary>
        private void StartGame()
        {
            _analytics.TrackUI("/launch-game/starting/");
            var game = Game.GameModel;

            if (game.IsClassicRoom)
                _gamerSettings.LastOpenGameClassicRoom.Value = game.GameId;
            else
                _gamerSettings.LastOpenGame.Value = game.GameId;

            var contestId = _tournamaniaService.GetContestForGame(game.GameId);

            if (LaunchSource == GameLaunchSource.Tournamania)
            {
                _gamerSettings.IsTournamaniaPanelOpen = true;
            }
            DispatchBubblingEvent(new SwitchGameEvent(game, contestId));
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
        }

        #endregion

        #region Popup Events

        /// <summary>
        /// Only records the analytics screen and returns true with no popup, so a pending cellular
        /// download is always prioritized.
        /// </summary>
        public async Task<bool> ShouldDownload()
        {
            _analytics.TrackUI("/launch-game/download-required/");
            return true;
        }

        public async Task ShowConnectionLostPopup(GameModel gameModel)
        {
            // Awaits until the lost-connection popup for the game has closed.
            await this.CreateAndShowPopup(_overlayFactory, () => _controllerUIFactory.CreateLostConnectionPopup(gameModel));
        }

        public async Task<bool> ShouldDownloadOn3G(int size)
        {
            var sizeInMb = size / 1048576f;
            _analytics.TrackUI("/launch-game/download-required-3g/");
            var downloadResult = await this.CreateAndShowPopup(_overlayFactory, () => _controllerUIFactory.CreateGenericPopup("Download Required", "DOWNLOAD", new ColoredString($"Download {Game.GameModel.Name}?", TextColor.Red)));
            return downloadResult.IsCompleted;
        }

        public async Task<bool> ShouldMachineUpdate()
        {
            _analytics.TrackUI("/launch-game/update-available/");
            var result = await this.CreateAndShowPopup(_overlayFactory, () => _updatePopupControllerUIFactory.CreateUpdatePopup(Game.GameModel));

            // A popup that does not complete counts as declining the update.
            return result.IsCompleted ? result.Result : false;
        }

        public async Task<bool> ShouldForceAppUpdate()
        {
            _analytics.TrackUI("/launch-game/force-app-update-available/");

            var result = await this.CreateAndShowPopup(_overlayFactory, () => _updatePopupControllerUIFactory.CreateForceAppUpdatePopup(Game.GameModel));

            // As with the machine update, a non-completed popup returns false, so OnStart does not
            // open the store page.
            return result.IsCompleted ? result.Result : false;
        }

        public async Task ShowNotImplementedPopup()
        {
            await this.CreateAndShowPopup(_overlayFactory, () => _controllerUIFactory.CreateGenericPopup("Not Implemented", "OK", "Hurry up. Release is coming!"));
        }

        #endregion
    }
}
