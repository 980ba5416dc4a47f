/*
 * Drives the in-game tournament panel: it fetches contest info for GameId, decides which panel
 * state to show, and keeps a running contest ticking until it ends. OnInitialize wires view
 * events, creates two repeating timers in the stopped state and adds weak subscriptions. OnStart
 * attaches the view and either shows maintenance or loads contest info, and it subscribes to
 * service and API events. Every load ends in UpdateInfo, the single place that picks the panel
 * mode, publishes the Tournament event and starts or stops the timers around _currentContest.
 * OnStop detaches what OnStart added, and OnDispose detaches what OnInitialize added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Communicator.Core;
using Core;
using Core.Controllers.Infra.Events;
using DynamicConfig;
using Evtero;
using Evtero.Ext.Scene;
using Evtero.Scene.V2;
using RemoteResources;
using SF.Common.Controllers.Infra;
using Core.Controllers.Infra;
using SF.Common.Logging;
using SF.Common.Resources;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using SF.Common.Utils;
using Core.Utils;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Navigation;
using BRITEVEX.Shared.Navigation.Controller;
using BRITEVEX.Shared.Navigation.Events;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Tournamania;
using BRITEVEX.Shared.Tournamania.Model;
using BRITEVEX.Shared.Utils;
using BRITEVEX.Machines.Tournamania.View;
using XLog;


namespace BRITEVEX.Machines.Tournamania.Controllers
{
    public class TournamaniaGameController : ControllerBase
    {
        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check; it is fed from
        /// the view's state changes through _sAct.
        /// </summary>
        public event Action<float> OnStateChange = b => { };

        private static readonly Logger Log = LogManager.Default.GetLogger("TournamaniaGameController");
        private readonly AppSettings _appSettings;
        private readonly ITournamaniaPanelView _view;
        private readonly ITournamaniaPopups _popups;
        private readonly GamerSettings _gamerSettings;
        private readonly SessionEventAggregator _eventAggregator;
        private readonly RenvatraAnalytics _analytics;
        private readonly GameSession _gameSession;
        private readonly LoyaltyService _loyaltyService;
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly ControllerFactory _controllerContext;
        private readonly CommandFactory _commandFactory;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly ITournamaniaService _tournamaniaService;
        private readonly IContestApi _contestApi;
        private readonly IDynamicConfig _dynamicConfig;
        private readonly ContestModelBuilder _contestModelBuilder;
        private readonly IResourceManager _resourceManager;
        private readonly StandaloneAvatarProvider _avatarProvider;
        private readonly IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;
        /// <summary>
        /// Ids of contests that ended while this controller ran; LoadContestInfo(long) ignores
        /// responses for these ids so an ended contest is not shown again.
        /// </summary>
        private readonly List<long> _finishedContests = new List<long>();
        private readonly MachinesEventAggregator _machinesEventAggregator;
        /// <summary>
        /// A request started elsewhere; the parameterless LoadContestInfo awaits it instead of
        /// sending a new request, then clears it so it is used once.
        /// </summary>
        public Task<ContestInfoResponse> InfoRequestTask;

        public int GameId;
        private GameTimer _refreshTimer;
        private GameTimer _updateContestInfoTimer;
        private ContestInfoModel _currentContest;
        private Action<float> _sAct;
        private InviteFriendsTriggerCommand _inviteFriendsTriggerCommand;
        private IDisposable _levelUpWeakSubscribe;
        private IDisposable _clickBottomPanelButtonWeakSubscribe;
        private IDisposable _tournamentCountdownWeakSubscribe;
        private IDisposable _winWeakSubscribe;

        public TournamaniaGameController(
            ITournamaniaPanelView view,
            SessionEventAggregator eventAggregator,
            MachinesEventAggregator machinesEventAggregator,
            AppSettings appSettings,
            RenvatraAnalytics analytics,
            GameSession gameSession,
            LoyaltyService loyaltyService,
            IOverlayFactory loadingOverlayFactory,
            ControllerFactory controllerContext,
            CommandFactory commandFactory,
            ExecutionStrategies executionStrategies,
            ITournamaniaService tournamaniaService,
            IContestApi contestApi,
            IDynamicConfig dynamicConfig,
            ContestModelBuilder
                contestModelBuilder,
            IResourceManager resourceManager,
            StandaloneAvatarProvider avatarProvider,
            IRemoteResourceManager<int, RemoteResource> remoteResourceManager, 
            ITournamaniaPopups popups, GamerSettings gamerSettings)
        {
            _view = view;
            _eventAggregator = eventAggregator;
            _machinesEventAggregator = machinesEventAggregator;
            _analytics = analytics;
            _appSettings = appSettings;
            _gameSession = gameSession;
            _loyaltyService = loyaltyService;
            _loadingOverlayFactory = loadingOverlayFactory;
            _controllerContext = controllerContext;
            _commandFactory = commandFactory;
            _executionStrategies = executionStrategies;
            _tournamaniaService = tournamaniaService;
            _contestApi = contestApi;
            _dynamicConfig = dynamicConfig;
            _contestModelBuilder = contestModelBuilder;
            _resourceManager = resourceManager;
            _avatarProvider = avatarProvider;
            _remoteResourceManager = remoteResourceManager;
            _popups = popups;
            _gamerSettings = gamerSettings;
            _inviteFriendsTriggerCommand = _commandFactory.Get<InviteFriendsTriggerCommand>();
        }

        /// <summary>
        /// Standalone is checked before level, e.g. a standalone user at a high level with
        /// available_in_sa false gets ClosedForStandalone; UpdateInfo repeats these checks inline.
        /// </summary>
        private ContestAvailabilityMode AvailabilityMode
        {
            get
            {
                if (_gameSession.LoginMode == LoginMode.Standalone && !_dynamicConfig.Get<bool>("tournamania:available_in_sa"))
                    return ContestAvailabilityMode.ClosedForStandalone;

                var level = _dynamicConfig.Get<int>("tournamania:min_level");
                if (_gameSession.UserInfo.level < level)
                    return ContestAvailabilityMode.ClosedForLevel;

                return ContestAvailabilityMode.Available;
            }
        }

        public SceneObject TopMostView { get; set; }

        /// <summary>
        /// Runs on the recheck timer, which is started only after _currentContest is assigned and
        /// stopped before it is cleared.
        /// </summary>
        private void UpdateContestInfoTimer()
        {
            LoadContestInfo(_currentContest.Id);
        }

        protected override void OnInitialize()
        {
            _view.Init();

            _view.GameSession = _gameSession;
            _view.GamerSettings = _gamerSettings;
            _view.EventAggregator = _machinesEventAggregator;
            _sAct = coveredWidth =>
            {
                OnStateChange(coveredWidth);
            };
            _view.OnStateChange += _sAct;
            _view.OnConnectToFacebookClicked += PanelOnConnectToFacebookClicked;
            _view.OnOpenTournamaniaClicked += PanelOnOpenTournamaniaClicked;

            // Both timers are created stopped and are started only in UpdateInfo when a contest is
            // shown; ticks are driven by the view's FramePulse.
            _refreshTimer = new GameTimer(100, _view.View.FramePulse, GameTimer.TimerMode.Repeat);
            _refreshTimer.Stop();
            _refreshTimer.Elapsed += OnSecondTick;

            _updateContestInfoTimer = new GameTimer(_dynamicConfig.Get<int>("tournamania:ingame_recheck_ms"),
                _view.View.FramePulse, GameTimer.TimerMode.Repeat);
            _updateContestInfoTimer.Stop();
            _updateContestInfoTimer.Elapsed += UpdateContestInfoTimer;

            // These four subscriptions are disposed in OnDispose.
            _levelUpWeakSubscribe = _eventAggregator.LevelUp.WeakSubscribe(this, (o, l) => o.OnLevelUp(l));
            // Если мы уже не на слоте, а в кэбе.
            _clickBottomPanelButtonWeakSubscribe = _machinesEventAggregator.ClickBottomPanelButton.WeakSubscribe(this,
                (o, _) => o._view.MenuPanelOnHide());
            _tournamentCountdownWeakSubscribe =
                _machinesEventAggregator.TournamentCountdown.WeakSubscribe(this, (o, b) => o.OnTournamentCountdown(b));
            // Re-fetches info for the running contest after a win; does nothing when no contest is
            // shown.
            _winWeakSubscribe = _machinesEventAggregator.Win.WeakSubscribe(this, (o, _) =>
            {
                if (_currentContest != null)
                    LoadContestInfo(_currentContest.Id);
            });
        }

        /// <summary>
        /// Item1 is the flag and Item2 the text; the view takes them in the reverse order.
        /// </summary>
        private void OnTournamentCountdown(Tuple<bool, string> parameters)
        {
            _view.SetCountdownMode(parameters.Item2, parameters.Item1);
        }

        /// <summary>
        /// Reacts only when the new level equals min_level exactly, e.g. with min_level 10,
        /// reaching 10 loads the contest and reaching 11 does not.
        /// </summary>
        private void OnLevelUp(long newLevel)
        {
            if (_dynamicConfig.Get<int>("tournamania:min_level") == newLevel)
                InitializeContest();
        }

        /// <summary>
        /// The argument is ignored and IsMaintenance is read instead. The flag is set before the
        /// await, so the popup appears at most once for as long as the setting persists; leaving
        /// maintenance reloads the contest.
        /// </summary>
        private async void ContestApiOnServerMaintenanceChanged(bool b)
        {
            if (_contestApi.IsMaintenance)
            {
                UpdateInfo(null);
                _view.SetMaintenanceMode();
                if (!_appSettings.HasSeenTournamaniaMaintenancePopup)
                {
                    _appSettings.HasSeenTournamaniaMaintenancePopup = true;
                    await this.CreateAndShowPopup(_loadingOverlayFactory, _popups.CreateMaintenancePopup);
                }
            }
            else InitializeContest();
        }

        /// <summary>
        /// Only a completed login with a non-null user info is tracked and bubbled as a LoginEvent;
        /// any other outcome does nothing.
        /// </summary>
        private async void PanelOnConnectToFacebookClicked()
        {
            var result = await this.CreateAndAddController<SocialNetworkLoginController, SocialNetworkUserInfo>(
                _controllerContext, _loadingOverlayFactory, c =>
                {
                    c.StandaloneAccountInfo = new AccountInfo(_gameSession.Session, _gameSession.UserInfo);
                    c.Source = "in_game_tournamania";
                });

            if (result.IsCompleted && result.Result != null)
            {
                _analytics.TrackUI("/fconnect/from-tournamania/");
                DispatchBubblingEvent(new LoginEvent(result.Result));
            }
        }

        private void PanelOnOpenTournamaniaClicked()
        {
            DispatchBubblingEvent(new BackToArenaEvent(ArenaDestination.Tournamania));
        }

        /// <summary>
        /// The view is moved under this controller's canvas before any state is shown; when the
        /// controller was stopped, the panel is reset with UpdateInfo(null) before the reload.
        /// </summary>
        protected override void OnStart()
        {
            Canvas.AddChild(_view.View.ExtractedFromParent<FadeSceneObject>());
            _view.SetTopMostView(TopMostView);
            if (_contestApi.IsMaintenance)
            {
                UpdateInfo(null);
                _view.SetMaintenanceMode();
            }
            else
            {
                if (State == ControllerState.Stopped)
                    UpdateInfo(null);
                InitializeContest();
            }

            // Added last and removed in OnStop, so these handlers only fire while the controller
            // is started.
            _tournamaniaService.TournamentsUpdated += TournamaniaServiceOnTournamentsUpdated;
            _contestApi.ServerMaintenanceChanged += ContestApiOnServerMaintenanceChanged;
        }

        /// <summary>
        /// async void entry point; any exception from the load is caught and logged here so none
        /// escapes an async void method.
        /// </summary>
        private async void InitializeContest()
        {
            try
            {
                await InitializeContestInternal();
            }
            catch
            {
                // Terminated by stop token
                Log.Error("InitializeContest should be terminated by stop token");
            }
        }

        private async Task InitializeContestInternal()
        {
            var response = await LoadContestInfo();

            // A controller stopped while the request was pending does not touch the view.
            if (StopToken.IsCancellationRequested)
                return;

            UpdateInfo(response);
        }

        private async Task<ContestInfoResponse> LoadContestInfo()
        {
            // The request goes through IgnoreException with a default (null) fallback, so callers
            // treat null as no info; the contest id comes from the service unless InfoRequestTask
            // is set.
            var res = await Exec.AsyncBlock(() => InfoRequestTask ?? _contestApi.GetContestsInfo(_tournamaniaService.GetContestForGame(GameId), GameId, _view.PlayersOnPanelCount))
                .With(func => _executionStrategies.IgnoreException<Exception, ContestInfoResponse>(func, default(ContestInfoResponse)))
                .Build();
            InfoRequestTask = null;
            return res;
        }

        private void UpdateInfo(ContestInfoResponse contestInfo)
        {
            // FirstOrDefault returns GameId when it is listed and 0 otherwise. For example, ttf
            // 3600 with ids [5, 7] gives true for GameId 7 and false for GameId 9.
            var hasContest = contestInfo != null && contestInfo.clientContestInfoDto.ttf > 0 &&
                             contestInfo.clientContestInfoDto.gameSubtypeId.FirstOrDefault(it => it == GameId) != 0;

            // A negative ttf is only logged; hasContest is already false in that case.
            if (contestInfo != null && contestInfo.clientContestInfoDto.ttf < 0)
            {
                Log.Warn("Tricky case. We got contestInfo response with negative ttf.");
            }

            var level = _dynamicConfig.Get<int>("tournamania:min_level");
            var saIsAvailable = _gameSession.LoginMode != LoginMode.Standalone ||
                                _dynamicConfig.Get<bool>("tournamania:available_in_sa");


            // Mode order: standalone blocked gives SaIsForbidden, a low level gives
            // LevelIsNotEnough, otherwise Normal or NoContest. Only the Normal case publishes true
            // with the response; all others publish false and null.
            if (saIsAvailable)
            {
                if (_gameSession.UserInfo.level >= level)
                {
                    if (hasContest)
                    {
                        _eventAggregator.Tournament.OnNext(new Tuple<bool, ContestInfoResponse, int>(true, contestInfo, GameId));
                        _view.ShowState(ContestPanelMode.Normal, true);
                    }
                    else
                    {
                        _eventAggregator.Tournament.OnNext(new Tuple<bool, ContestInfoResponse, int>(false, null, GameId));
                        _view.ShowState(ContestPanelMode.NoContest);
                    }
                }
                else
                {
                    _eventAggregator.Tournament.OnNext(new Tuple<bool, ContestInfoResponse, int>(false, null, GameId));
                    _view.ShowState(ContestPanelMode.LevelIsNotEnough, hasContest);
                }
            }
            else
            {
                _eventAggregator.Tournament.OnNext(new Tuple<bool, ContestInfoResponse, int>(false, null, GameId));
                _view.ShowState(ContestPanelMode.SaIsForbidden, hasContest);
            }

            // Tells the view the required level, whether it is met and whether standalone blocks
            // the panel.
            _view.SetMinLevel(level, _gameSession.UserInfo.level >= level, !saIsAvailable);

            // This branch depends only on hasContest, not on the mode, so a contest is built and
            // timed even when the level is too low. Old icons are unsubscribed before the model is
            // replaced so handlers do not stack, and the previous EndTime (or MaxValue when there
            // is none) goes to the builder.
            if (hasContest)
            {
                UnsubscribeFromCurrentContest();
                _currentContest = _contestModelBuilder.BuildContest(contestInfo, GameId, _currentContest?.EndTime ?? DateTime.MaxValue, _view.PlayersOnPanelCount);
                _updateContestInfoTimer.Start();
                _refreshTimer.Start();
                SubscribeToCurrentContest();
                _view.ShowRunningContest(_currentContest);
            }
            else
            {
                // Finishing a running contest calls UpdateInfo(null) again, this time with
                // _currentContest null, which reaches the branch that stops both timers.
                if (_currentContest != null)
                {
                    OnContestFinish();
                }
                else
                {
                    _updateContestInfoTimer.Stop();
                    _refreshTimer.Stop();
                }


            }
        }

        /// <summary>
        /// Must stay paired with UnsubscribeFromCurrentContest on the same model, or icon handlers
        /// will fire twice or linger on an old contest.
        /// </summary>
        public void SubscribeToCurrentContest()
        {
            if (_currentContest != null)
                foreach (var game in _currentContest.Games)
                {
                    game.Clicked += OnGameClicked;
                    game.LongTap += OnGameLongTap;
                }
        }

        public void UnsubscribeFromCurrentContest()
        {
            if (_currentContest != null)
                foreach (var game in _currentContest.Games)
                {
                    game.Clicked -= OnGameClicked;
                    game.LongTap -= OnGameLongTap;
                }
        }

        private async void OnGameClicked(GameIconViewModel game)
        {
            Log.Trace("Game {0} clicked", game.GameModel.GameId);
            // Launches the game through GameLaunchController, marked with the InfoSlotPanel
            // source.
            await this.CreateAndAddController<GameLaunchController, Evtero.Unit>(_controllerContext, _loadingOverlayFactory,
                controller =>
                {
                    controller.Game = game;
                    controller.LaunchSource = GameLaunchSource.InfoSlotPanel;
                });
        }

        /// <summary>
        /// An unlocked embedded game gets a popup saying it cannot be removed. Locked, coming-soon
        /// and maintenance games are ignored. A downloaded game is deleted only if the confirm
        /// popup completes with true.
        /// </summary>
        private async void OnGameLongTap(GameModel game)
        {
            var isUnlocked = game.IsUnlocked(_gameSession.UserInfo.level, _loyaltyService.SocialStatus);

            if (game.IsEmbedded && isUnlocked)
            {
                await this.CreateAndShowPopup(_loadingOverlayFactory, () => _popups.CreateCannontRemoveGamePopup(game));
                return;
            }

            if (!isUnlocked || game.IsComingSoon || game.IsMaintenance)
                return;

            if (_remoteResourceManager.IsDownloaded(game.GameId))
            {
                var deletionResult =
                    await this.CreateAndShowPopup(_loadingOverlayFactory, () => _popups.CreateRemoveGamePopup(game));

                if (deletionResult.IsCompleted && deletionResult.Result)
                {
                    _remoteResourceManager.Delete(game.GameId);
                }
            }
        }

        /// <summary>
        /// Each tick refreshes the view timer and publishes the seconds left; once EndTime falls
        /// behind local DateTime.Now, the contest is finished.
        /// </summary>
        private void OnSecondTick()
        {
            _view.UpdateTimer();
            _eventAggregator.TournamentEnded.OnNext(_currentContest.LeftToEnd.TotalSeconds);

            if (_currentContest.EndTime < DateTime.Now)
                OnContestFinish();
        }

        /// <summary>
        /// Records the id, stops both timers and unsubscribes before clearing _currentContest, then
        /// publishes the no-contest state through UpdateInfo(null).
        /// </summary>
        private async void OnContestFinish()
        {
            Log.Info("Contest {0} finished", _currentContest.Id);
            _finishedContests.Add(_currentContest.Id);
            _refreshTimer.Stop();
            _updateContestInfoTimer.Stop();
            UnsubscribeFromCurrentContest();

            _currentContest = null;

            UpdateInfo(null);

            // The invite trigger runs only when the panel is available, not in maintenance, and
            // the controller is still alive; fade is turned off after that await either way.
            if (AvailabilityMode == ContestAvailabilityMode.Available && !_contestApi.IsMaintenance)
            {
                if (IsControllerAlive)
                    await
                        _inviteFriendsTriggerCommand.Execute(this, InviteFriendsTrigger.ContestFinished);

                _view.View.FadeEnabled = false;
            }
        }

        /// <summary>
        /// The payload is ignored; when no contest is shown, the service is asked for one for this
        /// game, and a negative id means none.
        /// </summary>
        private async void TournamaniaServiceOnTournamentsUpdated(
            Tuple<ContestResult[], DateTime> data)
        {
            if (_currentContest == null)
            {
                var contestId = _tournamaniaService.GetContestForGame(GameId);
                if (contestId >= 0)
                {
                    await LoadContestInfo(contestId);
                }
            }
        }

        /// <summary>
        /// Requests by explicit id without using InfoRequestTask; null responses and finished ids
        /// are dropped, otherwise the contest is registered with WatchContest and then shown.
        /// </summary>
        private async Task LoadContestInfo(long contestId)
        {
            var contestInfo = await Exec.AsyncBlock(() => _contestApi.GetContestsInfo(contestId, GameId, _view.PlayersOnPanelCount))
                .With(func => _executionStrategies.IgnoreException<Exception, ContestInfoResponse>(func, default(ContestInfoResponse)))
                .Build();

            if (StopToken.IsCancellationRequested)
                return;

            if (!_finishedContests.Contains(contestId) && contestInfo != null)
            {
                // Watch contest and update
                _tournamaniaService.WatchContest(_contestModelBuilder.BuildContest(contestInfo, GameId, DateTime.MaxValue, _view.PlayersOnPanelCount));
                UpdateInfo(contestInfo);
            }
        }

        protected override void OnStop()
        {
            // Timers are stopped before _currentContest is cleared so their handlers never see it
            // null; the view is then reset to the no-contest state.
            _refreshTimer.Stop();
            _updateContestInfoTimer.Stop();
            UnsubscribeFromCurrentContest();
            _currentContest = null;
            _view.ShowRunningContest(_currentContest);
            _view.ShowState(ContestPanelMode.NoContest);

            _contestApi.ServerMaintenanceChanged -= ContestApiOnServerMaintenanceChanged;
            _tournamaniaService.TournamentsUpdated -= TournamaniaServiceOnTournamentsUpdated;
        }

        protected override void OnDispose()
        {
            // Reverses the handler wiring from OnInitialize; OnStop has already removed the
            // service and API handlers.
            _updateContestInfoTimer.Elapsed -= UpdateContestInfoTimer;
            _refreshTimer.Elapsed -= OnSecondTick;
            _view.OnStateChange -= _sAct;
            _view.OnConnectToFacebookClicked -= PanelOnConnectToFacebookClicked;
            _view.OnOpenTournamaniaClicked -= PanelOnOpenTournamaniaClicked;
            _levelUpWeakSubscribe.Dispose();
            _clickBottomPanelButtonWeakSubscribe.Dispose();
            _tournamentCountdownWeakSubscribe.Dispose();
            _winWeakSubscribe.Dispose();
        }
    }
}
