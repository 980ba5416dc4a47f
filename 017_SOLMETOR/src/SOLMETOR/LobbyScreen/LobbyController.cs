/*
 * Runs the lobby screen: it builds the lobby scene and its widget controllers, plays the startup
 * popup sequence, and reports the player's choice through GameSelected. OnInitialize builds views
 * and child controllers through a task graph. OnStart then awaits the scroll load, calls Show and
 * walks the one-time popups (welcome, in-app messages, offers, email reminder, update reward).
 * Show attaches the shared top panel, replaces the _gameSelected source and merges tutorial flags;
 * OnStop calls Hide to undo that. Tutorial progress is stored as bit flags both locally and in the
 * server value "TUTORIAL_STEPS". Every scroll move goes through AnimateScroll, which holds an
 * invisible overlay while the animator runs.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Core.Controllers.Infra.Events;
using SOLMETOR.Areas.Bonus;
using SOLMETOR.Areas.DailySpecialOffer;
using SOLMETOR.Areas.EarthQuake;
using SOLMETOR.Areas.EventTheme;
using SOLMETOR.Areas.Generic;
using SOLMETOR.Areas.LobbyScreen;
using SOLMETOR.Areas.LobbyScreen.Room;
using SOLMETOR.Areas.MachineScreen.Events;
using SOLMETOR.Areas.MachineScreen.LevelUp;
using SOLMETOR.Areas.MachineScreen.UnlockGame;
using SOLMETOR.Areas.PaymentPage;
using SOLMETOR.Areas.RateUs;
using SOLMETOR.Areas.Settings;
using static SOLMETOR.Areas.Social.SocialEvents;
using SOLMETOR.Areas.TopPanel.FeatureWidget;
using SOLMETOR.Areas.Trs;
using SOLMETOR.Arena;
using SOLMETOR.Controllers.Events;
using SOLMETOR.LobbyScreen.Gifts;
using SOLMETOR.UI;
using DynamicConfig;
using Ext.Popups.RewardAfterUpdate;
using InAppPurchases;
using Evtero;
using Evtero.AudioPlayers;
using Evtero.Components;
using Evtero.Events;
using Evtero.Scene.V2;
using static Evtero.Utils.Tweeners;
using RemoteResources;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.EventStreaming;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using SF.Common.Utils;
using Core.Utils;
using Core.Utils.TasksGraph;
using BRITEVEX.Arena.Login;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.Lobby.Banner;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.API.Model.PersonalOffers;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Analytics.FbEvent;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Controller;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Navigation.Controller;
using BRITEVEX.Shared.Navigation.Events;
using BRITEVEX.Shared.Notifications;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.PersonalOffers.Service;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.UI;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.Utils;
using Communicator.Core;
using BRITEVEX.Arena.Arena;
using BRITEVEX.Arena.Arena.Arena;
using SF.Common.Env;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Friends;
using UI.Common;
using UI.Lobby;
using UI.Tutorial;
using VDS.Areas.LobbyScreen;
using VDS.Areas.MachineScreen;

using XLog;

#endregion

namespace SOLMETOR.LobbyScreen
{
    public class LobbyController : ControllerWithResultBase<ChangeControllerToGame<LobbyController>>
    {
        private static readonly Logger Log = LogManager.Default.GetLogger(nameof(LobbyController));

        /// <summary>
        /// Feature flags that CheckCristmasTheme scans; the highest enum value among those enabled
        /// in the session becomes the theme id compared with _lastCristmasTheme.
        /// </summary>
        private readonly List<GameFeature> _cristmasFeatures = new List<GameFeature>
            { GameFeature.Ani303, GameFeature.Ani304, GameFeature.Ani305 };

        private readonly LobbyApi _lobbyApi;
        private readonly BonusApi _bonusApi;
        private readonly CommandFactory _commandFactory;
        private readonly IOverlayFactory _overlayFactory;
        private readonly ISocialNetwork _socialNetwork;
        private readonly ViewContext.Factory _viewContextFactory;
        private readonly Game _game;
        private readonly UIFactory _uiFactory;
        private readonly GameSession _gameSession;
        private readonly ControllerFactory _controllerFactory;
        private readonly INotificationService _notificationService;
        private readonly PersonalOffersService _personalOffersService;
        private readonly IPaymentService<PaymentExtra> _paymentService;
        private readonly LoyaltyService _loyaltyService;
        private readonly SocialNetworkUnauthorizedHandler _socialNetworkUnauthorizedHandler;
        private readonly ClassicAppSettings _classicAppSettings;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly GamerSettings _gamerSettings;
        private readonly IGenericPopupControllerUIFactory _controllerUIFactory;
        private readonly IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;
        private readonly IRemoteResourceProvider<int, RemoteResource> _remoteResourceProvider;
        private readonly RemoteResourceDownloadQueue<int, RemoteResource> _remoteResourceDownloadQueue;
        private readonly SessionEventAggregator _sessionEventAggregator;
        private readonly HourlyBonusWidgetController _hourlyBonusWidgetController;
        private readonly AuthAliveController _authAliveController;
        private readonly FeatureWidget _featureWidget;
        private readonly MachineTable _machineTable;
        private readonly IUpdatePopupControllerUIFactory _updatePopupControllerUIFactory;
        private readonly IApplicationMarketplace _applicationMarketplace;
        private readonly InvisibleOverlayFactory _invisibleOverlayFactory;
        private readonly EventThemeService _eventThemeService;
        private readonly UserSettingsProvider _userSettingsProvider;
        private readonly BannerService _bannerService;
        private readonly RoomSettingsRepository _roomSettingsRepository;
        private readonly TrsService _trsService;
        private readonly AppSettings _appSettings;
        private readonly IFbEventLogger _fbEventLogger;
        private readonly PaymentRecoverMonitor _paymentRecoverMonitor;
        private readonly ILoginControllerUI _loginControllerUI;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly PaymentSystem _paymentSystem;
        private readonly IGiftApi _giftApi;
        private readonly EmailReminderService _emailReminderService;
        private readonly IEventStreaming _eventStreaming;
        private readonly PromotionService _promotionService;
        private readonly PaymentRecoveryService _paymentRecoveryService;
        /// <summary>
        /// Custom background sound; AddCustomLobbyBgSound attaches it to the lobby's
        /// "BgSoundContainer" on start and again when CheckCristmasTheme re-applies a theme.
        /// </summary>
        private readonly ICustomSoundModel<LobbySound> _lobbyCustomBgSound;
        private readonly IDynamicConfig _dynamicConfig;
        /// <summary>
        /// These three commands are resolved once in the constructor and reused on every call.
        /// </summary>
        private readonly ShowWelcomePopupCommand _showWelcomeScreenCommand;
        private readonly ShowTrsIntroductionPopupCommand _showTrsIntroductionPopupCommand;
        private readonly ShowDailySpecialOfferCommand _showDailySpecialOfferCommand;
        /// <summary>
        /// Resolved in the "Init _showGenericPopupCommand" graph node rather than in the
        /// constructor; RemoveGameActionHandle needs it, so it must not run before that node.
        /// </summary>
        private ShowGenericPopupCommand<YesNoPopupResult> _showGenericPopupCommand;
        /// <summary>
        /// Starts as a completed task so the first OnPurchaseRecovered has a finished predecessor
        /// to chain onto; each recovery then replaces it with the new chained task.
        /// </summary>
        private Task _paymentUpdate = Task.FromResult(true);

        /// <summary>
        /// Set by RunInApps when an in-app message returns OpenMachine with an id above 0.
        /// BeginCristmasThemeAnimation runs only when this is -1, and the rate-us event shows its
        /// popup when this is -1 or no game is selected yet.
        /// </summary>
        public int GameIdToStart { get; set; }

        /// <summary>
        /// Created in the "Init UISoundController" graph node; OnStart completes it and immediately
        /// puts a fresh source in its place, so Started read after that waits for a later
        /// completion.
        /// </summary>
        private TaskCompletionSource<bool> _startedTask;
        private SceneObject _canvas;
        private SceneObject _rootArenaView;
        private TopPanelController _topPanelController;
        private global::UI.Lobby.Lobby _lobby;
        private SceneObject _hourlyBonusCanvas;
        private LobbyScrollController _lobbyScrollController;
        private GiftsWidgetController _giftsWidgetController;
        private HourlyBonusWidgetController _hourlyBonusController;
        private Arrow _tutorialArrows;
        private SceneObject _topCanvas;
        private Animator _animator;
        /// <summary>
        /// Repeating payment-page refresh timer built by CreateUpdatePPScheduler and stopped in
        /// OnStop.
        /// </summary>
        private GameTimer _updatePPTimer;
        /// <summary>
        /// Weak subscriptions kept only so OnDispose (sound, purchase) and OnStop (tournament) can
        /// dispose them.
        /// </summary>
        private IDisposable _setSoundSubscription;
        private IDisposable _purchasedWeakSubscribe;
        private IDisposable _tournamentEndedWeakSubscribe;
        /// <summary>
        /// Replaced on every Show. Resolved by Logout (back to login), SwitchGameEvent and
        /// DownloadedGameActionHandle (game id); TrySetResult keeps the first result and ignores
        /// later ones.
        /// </summary>
        private TaskCompletionSource<GameSelectResult> _gameSelected;
        private UISoundController _uiSoundController;
        /// <summary>
        /// Linked into the remove-confirmation popup's token, so ResetDownloadCancellationSource
        /// cancels an open remove popup; null means no extra cancellation is linked.
        /// </summary>
        private CancellationTokenSource _downloadCancellationSource;
        /// <summary>
        /// Created only when OnStart shows the welcome popup and completed after it closes; Show
        /// passes its task to WithEarthQuake, or null when it does not exist yet.
        /// </summary>
        private TaskCompletionSource<bool> _welcomeShownTask;
        /// <summary>
        /// _animator and _finalTween are overwritten by each AnimateScroll call; they hold only the
        /// latest tweens.
        /// </summary>
        private Animator _finalTween;
        /// <summary>
        /// Divisors of the scroll duration. With distance 500 and Speed 10, base time is 50;
        /// machine moves take 50 / 0.5 = 100, room moves 50 / 0.075 ≈ 667, so room sweeps are much
        /// slower.
        /// </summary>
        private const float MachineAnimationTimeMultiplyer = 0.5f;
        private const float RoomAnimationTimeMultiplyer = 0.075f;
        /// <summary>
        /// Positions closer than Speed to the target are set directly without animating; Speed also
        /// caps the overshoot of the post tween.
        /// </summary>
        private const double Speed = 10d; //point per seconds
        private SceneObject _lobbyBgSoundContainer;
        private bool _isCristmasRun;
        /// <summary>
        /// -1 means no theme applied; the "Init Lobby" node fills it through WithExternalTheme's
        /// out parameter, and CheckCristmasTheme updates it.
        /// </summary>
        private int _lastCristmasTheme = -1;
        /// <summary>
        /// Static and shared by every instance: RemoveGameActionHandle rewrites the first entry's
        /// Text with the game name before each confirmation, so the "{0}" initializer text is never
        /// shown as is.
        /// </summary>
        private static readonly IEnumerable<ColoredString> Description = new[]
        {
            new ColoredString("REMOVE {0}?"),
            new ColoredString("KEEP IN MIND, YOU CAN ALWAYS REINSTALL IT!", TextColor.Lightgreen)
        };

        /// <summary>
        /// Bit flags combined with OR in "TUTORIAL_STEPS" and HasSeenTutorial; for example gift
        /// plus hourly bonus is 1 | 2 = 3, and all three give 7.
        /// </summary>
        public const int DailyGiftCollected = 1;
        public const int HourlyBonusCollected = 2;
        public const int WelcomeBonusCollected = 4;

        /// <summary>
        /// Supplies the prebuilt top panel (LoadJob.Top) and is handed to the scroll controller;
        /// OnDispose clears it.
        /// </summary>
        public LoadJob LoadJob { get; set; }

        public Task Started => _startedTask.Task;
        public Task<GameSelectResult> GameSelected => _gameSelected.Task;
        /// <summary>
        /// Needs _lobby set, so it is only usable between "Init Lobby" and OnDispose; null when the
        /// lobby has no Sound.
        /// </summary>
        public AbstractPlayer BgSoundPlayer => _lobby.Sound?.Player;

        /// <summary>
        /// Picks the trigger TriggerOffer sends: Login when true, RoomChange otherwise.
        /// </summary>
        public bool IsLoginStart;

        /// <summary>
        /// Invoked once in OnStart, after Show and the pending rich message, before the welcome
        /// popup check.
        /// </summary>
        public Action OnBeforeTasks;

        public LobbyController(LobbyApi lobbyApi, BonusApi bonusApi, CommandFactory commandFactory,
            IOverlayFactory overlayFactory, ISocialNetwork socialNetwork,
            ViewContext.Factory viewContextFactory, Game game, UIFactory uiFactory, GameSession gameSession,
            ControllerFactory controllerFactory, INotificationService notificationService,
            PersonalOffersService personalOffersService,
            LoyaltyService loyaltyService,
            IPaymentService<PaymentExtra> paymentService,
            IGiftApi giftApi,
            EmailReminderService emailReminderService,
            SocialNetworkUnauthorizedHandler socialNetworkUnauthorizedHandler,
            ClassicAppSettings classicAppSettings,
            ExecutionStrategies executionStrategies,
            GamerSettings gamerSettings,
            IGenericPopupControllerUIFactory controllerUIFactory,
            IRemoteResourceManager<int, RemoteResource> remoteResourceManager,
            IRemoteResourceProvider<int, RemoteResource> remoteResourceProvider,
            RemoteResourceDownloadQueue<int, RemoteResource> remoteResourceDownloadQueue,
            SessionEventAggregator sessionEventAggregator,
            HourlyBonusWidgetController hourlyBonusWidgetController,
            AuthAliveController authAliveController,
            FeatureWidget featureWidget,
            MachineTable machineTable,
            IUpdatePopupControllerUIFactory updatePopupControllerUIFactory,
            IApplicationMarketplace applicationMarketplace,
            InvisibleOverlayFactory invisibleOverlayFactory,
            EventThemeService eventThemeService,
            UserSettingsProvider userSettingsProvider,
            BannerService bannerService,
            RoomSettingsRepository roomSettingsRepository,
            TrsService trsService,
            AppSettings appSettings,
            IFbEventLogger fbEventLogger,
            PaymentSystem paymentSystem,
            PaymentRecoverMonitor paymentRecoverMonitor,
            ILoginControllerUI loginControllerUI,
            AppEventAggregator appEventAggregator,
            IEventStreaming eventStreaming,
            PromotionService promotionService,
            PaymentRecoveryService paymentRecoveryService,
            ICustomSoundModel<LobbySound> lobbyCustomBgSound,
            IDynamicConfig dynamicConfig)
        {
            // The constructor only stores dependencies; views and child controllers are built
            // later in OnInitialize.
            _lobbyApi = lobbyApi;
            _bonusApi = bonusApi;
            _commandFactory = commandFactory;
            _overlayFactory = overlayFactory;
            _socialNetwork = socialNetwork;
            _viewContextFactory = viewContextFactory;
            _game = game;
            _uiFactory = uiFactory;
            _gameSession = gameSession;
            _controllerFactory = controllerFactory;
            _notificationService = notificationService;
            _personalOffersService = personalOffersService;
            _paymentService = paymentService;
            _giftApi = giftApi;
            _emailReminderService = emailReminderService;
            _socialNetworkUnauthorizedHandler = socialNetworkUnauthorizedHandler;
            _classicAppSettings = classicAppSettings;
            _executionStrategies = executionStrategies;
            _gamerSettings = gamerSettings;
            _controllerUIFactory = controllerUIFactory;
            _remoteResourceManager = remoteResourceManager;
            _remoteResourceProvider = remoteResourceProvider;
            _remoteResourceDownloadQueue = remoteResourceDownloadQueue;
            _sessionEventAggregator = sessionEventAggregator;
            _hourlyBonusWidgetController = hourlyBonusWidgetController;
            _authAliveController = authAliveController;
            _featureWidget = featureWidget;
            _machineTable = machineTable;
            _updatePopupControllerUIFactory = updatePopupControllerUIFactory;
            _applicationMarketplace = applicationMarketplace;
            _invisibleOverlayFactory = invisibleOverlayFactory;
            _eventThemeService = eventThemeService;
            _userSettingsProvider = userSettingsProvider;
            _bannerService = bannerService;
            _roomSettingsRepository = roomSettingsRepository;
            _trsService = trsService;
            _appSettings = appSettings;
            _fbEventLogger = fbEventLogger;
            _paymentRecoverMonitor = paymentRecoverMonitor;
            _loginControllerUI = loginControllerUI;
            _appEventAggregator = appEventAggregator;
            _eventStreaming = eventStreaming;
            _promotionService = promotionService;
            _paymentRecoveryService = paymentRecoveryService;
            _lobbyCustomBgSound = lobbyCustomBgSound;
            _dynamicConfig = dynamicConfig;

            _paymentSystem = paymentSystem;
            _loyaltyService = loyaltyService;

            _showWelcomeScreenCommand = _commandFactory.Get<ShowWelcomePopupCommand>();
            _showTrsIntroductionPopupCommand = _commandFactory.Get<ShowTrsIntroductionPopupCommand>();
            _showDailySpecialOfferCommand = _commandFactory.Get<ShowDailySpecialOfferCommand>();
        }

        /// <summary>
        /// Runs on every loyalty update, also while the lobby is stopped, since it is unsubscribed
        /// only in OnDispose. Device tags sync first, then custom fields; any exception ends both
        /// silently because this is async void with an empty catch.
        /// </summary>
        private async void OnLoyaltyServiceUpdated()
        {
            try
            {
                await _notificationService.SyncDeviceTags(_gameSession.LoginMode == LoginMode.Facebook,
                    _gameSession.UserInfo.is_payer, _gameSession.UserInfo.is_one_week_since_last_payment,
                    _loyaltyService.SocialStatus, _gameSession.Session.UserId);
                await _notificationService.SetupCustomFields(_gameSession.UserInfo, _loyaltyService,
                    _gameSession.Session.UserId);
            }
            catch
            {
            }
        }

        protected override async void OnInitialize()
        {
            _loyaltyService.Updated += OnLoyaltyServiceUpdated;

            // Each node builds one part of the lobby. Nodes declaring DependsOn receive the result
            // of the node producing that type, which orders "Init Top Panel", "Set lobby", "Init
            // InitHourlyBonus" and "Init InitScroll" after "Init Lobby", and "Init InitScroll"
            // also after "Init Top Panel".
            var graphBulder = new TasksGraphBuilder();
            // SetLobbySoundVolume pushes a volume to every streaming object in the lobby; disposed
            // in OnDispose.
            _setSoundSubscription = _appEventAggregator.SetLobbySoundVolume.WeakSubscribe(this, (o, v) => { SetSoundsVolume(v); });
            graphBulder.Node("Init Root Arena View").Result(() =>
            {
                // Root holding every canvas; CreateCanvasAndAddToHierarchy reads its Game and adds
                // children to it, so it must exist before any canvas node runs.
                _rootArenaView = new SceneObject(_game)
                {
                    Id = "ArenaController._rootArenaView"
                };
            });
            // ViewContext lives on its own canvas, whose DrawOrder is the CanvasType ordinal 4.
            graphBulder.Node("Init View Context").Result(() => ViewContext =
                                     _viewContextFactory(CreateCanvasAndAddToHierarchy(CanvasType.ViewContext), ""));
            graphBulder.Node("Init Top Panel").DependsOn<InitLobbyResult>()
                .Result<InitTopControllerResult>(initLobbyResult =>
                {
                    Log.Info(nameof(LobbyController) + ": Init Top Panel");
                    // The top panel is taken from LoadJob rather than created here, so LoadJob
                    // must be set before initialization.
                    _topPanelController = LoadJob.Top;
                    return new InitTopControllerResult();
                });
            graphBulder.Node("Init Lobby").Result(() =>
            {
                // The out parameter records the theme id applied now, which CheckCristmasTheme
                // later compares against.
                _lobby = _uiFactory.CreateAndInitialize<global::UI.Lobby.Lobby>()
                    .WithExternalTheme(_eventThemeService, _gameSession, out _lastCristmasTheme);

                return new InitLobbyResult();
            });
            graphBulder.Node("Init Canvas").Result(() => { _canvas = CreateCanvasAndAddToHierarchy(CanvasType.ArenaPanel); });

            graphBulder.Node("Init Top Panel Canvas").Result(() => { _topCanvas = CreateCanvasAndAddToHierarchy(CanvasType.TopPanel); });

            graphBulder.Node("Set lobby").DependsOn<InitLobbyResult>().Result(initLobbyResult =>
            {
                _canvas.AddChild(_lobby);
            });

            graphBulder.Node("Init _showGenericPopupCommand").Result(() =>
            {
                _showGenericPopupCommand = _commandFactory.Get<ShowGenericPopupCommand<YesNoPopupResult>>();
            });

            graphBulder.Node("Init InitHourlyBonus").DependsOn<InitLobbyResult>().Result(initLobbyResult => InitHourlyBonus());

            graphBulder.Node("Init InitGifts").Result(() => InitGifts());

            // InitScroll uses both _lobby and _topPanelController.RoomSelectorController, hence
            // the two dependencies.
            graphBulder.Node("Init InitScroll").DependsOn<InitTopControllerResult>().DependsOn<InitLobbyResult>()
                .Result((initTopControllerResult, initLobbyResult) => InitScroll());

            graphBulder.Node("Init InitUpdate").Result(() => InitUpdate());

            graphBulder.Node("Init PP Scheduler").Result(() => CreateUpdatePPScheduler());
            graphBulder.Node("Init UISoundController").Result(() =>
            {
                _uiSoundController = _controllerFactory.CreateEx<UISoundController>().WithCanvas(Canvas).Build();
                AddController(_uiSoundController);
                // Static hook shared by the showing behaviors; OnDispose sets it back to null.
                ShowingBehaviorHelper.UiSound = _uiSoundController;
                _startedTask = new TaskCompletionSource<bool>();
            });

            // DisposeToken cancels the graph start if the controller is disposed during loading.
            var graph = graphBulder.WithStartCancellation(DisposeToken).WithLogger(Log).Build();
            try
            {
                Log.Info("Start Loading Graph Tasks.");
                await graph.RunAllTasks();
                Log.Info("Loading Gpraph Tasks completed.");
            }
            catch (Exception exc)
            {
                // Capture keeps the first exception's stack trace; other failures from the graph
                // are only logged, then the first is rethrown. As OnInitialize is async void, the
                // rethrow is raised on the synchronization context rather than to a caller.
                var capturedException = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exc);
                foreach (var additionalException in graph.GetAggregateException().InnerExceptions.Where(e => e != exc))
                {
                    Log.Error("Graph exception occured", additionalException);
                }

                capturedException.Throw();
            }
        }

        private void CreateUpdatePPScheduler()
        {
            // 5 * 1 * 60 * 1000 = 300000 ms, so in Circle mode the payment page refreshes every
            // five minutes until OnStop stops the timer and unsubscribes.
            _updatePPTimer = new GameTimer(5 * 1 * 60 * 1000, GameTimer.TimerMode.Circle);
            _updatePPTimer.Elapsed += UpdatePaymentPage;
            _updatePPTimer.Start();
        }

        /// <summary>
        /// Cancels any pending source, closing a remove popup linked to it, and drops the
        /// reference; safe to call when none exists.
        /// </summary>
        public void ResetDownloadCancellationSource()
        {
            _downloadCancellationSource?.Cancel();
            _downloadCancellationSource = null;
        }

        private void InitUpdate()
        {
            var updateLobbyCommand = _commandFactory.Get<UpdateLobbyCommand>();
            // Hands UpdateLobbyView to the command, which is how lobby refreshes reach this
            // controller.
            updateLobbyCommand.Init(UpdateLobbyView);
        }

        private void InitScroll()
        {
            // Cleared before the scroll controller exists so no earlier cancellation source
            // outlives the rebuild.
            ResetDownloadCancellationSource();

            _lobbyScrollController = _controllerFactory.CreateEx<LobbyScrollController>()
                .Set(x => { x.LoadJob = LoadJob; })
                .Set(c =>
                {
                    c.Lobby = _lobby;
                    c.BannerContainer = _canvas.FindById<SceneObject>("BannerContainer");
                    // The three callbacks connect scroll icons to selection, removal and finished
                    // downloads here; OnDispose sets them back to null.
                    c.SelectAction = SelectGameActionHandle;
                    c.RemoveAction = RemoveGameActionHandle;
                    c.DownloadedAction = DownloadedGameActionHandle;
                    c.SetViewContext(ViewContext);
                })
                .Build();
            AddController(_lobbyScrollController);
            // Fills the room selector with all session games so its casino list matches the
            // scroll.
            _topPanelController.RoomSelectorController.SetCasinos(_gameSession.Games.All);

            // Keeps the room selector in step with scrolling; unsubscribed in OnStop.
            _lobbyScrollController.OnRoomChanged += OnRoomChanged;
        }

        /// <summary>
        /// Tap on a machine icon. Unknown ids only log a warning. Otherwise the game is scrolled
        /// into view if needed and the launch controller runs; its outcome reaches _gameSelected
        /// through the source handed to the game.
        /// </summary>
        private async void SelectGameActionHandle(int id)
        {
            var game = _gameSession.Games.GetById(id);
            if (game == null)
            {
                Log.Warn("InApp with OpenMachine #" + id + " cannot be processed. No such game found.");
                return;
            }


            // Gives the game the current selection source, which DownloadedGameActionHandle later
            // resolves once the download finishes.
            game.GameSelectionTokenSource = _gameSelected;

            // A game id this build's machine table cannot run opens the update popup and never
            // launches.
            if (!_machineTable.IsSupported(game.GameId)) // Show soft update popup for new games
            {
                var result = await
                    this.CreateAndShowPopup<bool>(_overlayFactory,
                        () => _updatePopupControllerUIFactory.CreateForceAppUpdatePopup(game));

                // Only a completed popup that returned true opens the store page; cancel or
                // dismiss just returns.
                if (result.IsCompleted && result.Result)
                {
                    _applicationMarketplace.OpenUpdatePage();
                }

                return;
            }

            // A missing download or locked game only adds a scroll to the icon; the launch
            // controller below still runs.
            if (!_remoteResourceManager.GetStatus(game.GameId).IsDownloaded || game.IsLocked)
            {
                DispatchBubblingEvent(new ScrollToGameEvent(game));
            }


            // Refreshed before the launch and again 100 ms after it, so the icon shows both the
            // launch state and the state the launch left.
            game.Refresh();

            await
                this.CreateAndAddController<GameLaunchController, Unit>(_controllerFactory, _overlayFactory, controller =>
                {
                    controller.Game = new GameIconViewModel { GameModel = game };
                    controller.LaunchSource = GameLaunchSource.FromLobby;
                });

            await Task.Delay(100);

            game.Refresh();
        }

        /// <summary>
        /// Long-press removal. Checks run in order: pending and not downloaded does nothing,
        /// built-in games show a popup, active or queued downloads are cancelled, and only a
        /// downloaded game reaches the confirmation.
        /// </summary>
        private async void RemoveGameActionHandle(int id, SceneObject icon)
        {
            var game = _gameSession.Games.GetById(id);

            var status = _remoteResourceManager.GetStatus(game.GameId);

            if (status.IsDownloaded == false && status.IsPending)
            {
                return;
            }

            if (game.IsEmbedded)
            {
                await ShowCannotBeRemovedPopup();
                return;
            }

            // Removing a game that is still downloading or queued cancels the download instead of
            // asking.
            if (status.IsDownloading || status.IsInQueue)
            {
                _remoteResourceManager.CancelDownload(game.GameId);
                game.Refresh();
                return;
            }

            Description.First().Text = string.Format("REMOVE {0}?", game.Name);
            // Without a download source the popup follows only StopToken; with one, cancelling
            // either token closes it.
            var token = StopToken;

            if (_downloadCancellationSource != null)
            {
                token = CancellationTokenSource.CreateLinkedTokenSource(StopToken, _downloadCancellationSource.Token).Token;
            }

            var result = await _showGenericPopupCommand.Execute(
             ViewContext,
             token,
             "Are you Sure?",
             Description,
                new[]
                {
                    new GenericButtonResult<YesNoPopupResult>("REMOVE", YesNoPopupResult.Yes),
                    new GenericButtonResult<YesNoPopupResult>("CANCEL", YesNoPopupResult.No)
                });


            // Only Yes deletes; No, a cancelled popup or a failed one leaves the files.
            if (result.IsCompleted && result.Result == YesNoPopupResult.Yes)
            {
                _remoteResourceManager.Delete(game.GameId);
                game.Refresh();
            }

            // Runs whatever the answer, so the next removal starts without a linked source.
            ResetDownloadCancellationSource();
        }

        /// <summary>
        /// Called when an icon's download completes; for an unlocked game, while the hourly bonus
        /// widget is not on the payment page, it picks that game as the selection.
        /// </summary>
        private async void DownloadedGameActionHandle(int id)
        {
            var game = _gameSession.Games.GetById(id);
            if (game.IsLocked == false &&
                _hourlyBonusWidgetController.LocationState != HourlyBonusWidgetController.HbLocationState.PaymentPage)
            {
                // A new, already-cancelled source replaces the field, so any remove popup opened
                // afterwards, before the next reset, is linked to a cancelled token.
                _downloadCancellationSource = new CancellationTokenSource();
                _downloadCancellationSource.Cancel();
                // Null-conditional: nothing happens if the game was never tapped; TrySetResult
                // ignores a second result.
                game.GameSelectionTokenSource?.TrySetResult(new GameSelectResult
                    { Type = GameSelectResult.ActionType.Game, GameId = id });
            }

            // The short delay and refresh run whether or not the game was selected.
            await Task.Delay(100);

            game.Refresh();
        }

        private void OnRoomChanged(int roomIndex)
        {
            _topPanelController.RoomSelectorController?.SelectRoom(roomIndex);
        }

        /// <summary>
        /// Shown for built-in games, which RemoveGameActionHandle never deletes.
        /// </summary>
        public async Task ShowCannotBeRemovedPopup()
        {
            await
                this.CreateAndShowPopup<GenericPopupResult>(_overlayFactory,
                    () =>
                        _controllerUIFactory.CreateGenericPopup("It's a Classic!", "OK",
                            new ColoredString("This game cannot be removed")));
        }

        private void InitGifts()
        {
            _giftsWidgetController = _controllerFactory.CreateEx<GiftsWidgetController>().Set(c =>
            {
                c.Lobby = _lobby;
                // The gifts widget shares this controller's canvas and view context.
                c.SetCanvas(Canvas);
                c.SetViewContext(ViewContext);
            }).Build();

            AddController(_giftsWidgetController);
        }

        /// <summary>
        /// Events that return true stop here. Logout, OpenInAppEvent, LobbyTutorialEvent,
        /// OpenPaymentPageEvent, OpenGiftsPageEvent, OpenPiggyEvent and ShowBuyNextTierPopupEvent
        /// are acted on and still passed to base.HandleEvent, as is an unmatched DivingEvent.
        /// </summary>
        protected override bool HandleEvent(IEvent e)
        {
            if (e is Logout)
            {
                _gameSelected.TrySetResult(new GameSelectResult
                    { Type = GameSelectResult.ActionType.NavigateBackToLogin });
            }
            else if (e is OpenInAppEvent && int.TryParse((e as OpenInAppEvent).PopupParameter, out var index))
            {
                ShowInApp(index);
            }
            else if (e is OpenTrsWidgetEvent)
            {
                var cmd = e as OpenTrsWidgetEvent;
                // Each TRS widget opens in a fresh child view context.
                _topPanelController?.OpenTrsWidget(cmd.PopupParameter, ViewContext.CreateChild());
                return true;
            }
            else if (e is OpenActiveOfferEvent)
            {
                _topPanelController?.ShowPersonalOffer(true);
                return true;
            }
            else if (e is OpenInviteEvent)
            {
                OpenInviteFriendsPopup();
                return true;
            }
            else if (e is SwitchGameEvent)
            {
                var switchGameEvent = (SwitchGameEvent) e;
                _gameSelected.TrySetResult(new GameSelectResult
                    { Type = GameSelectResult.ActionType.Game, GameId = switchGameEvent.GameId.GameId });

                return true;
            }
            else if (e is ScrollToGameEvent)
            {
                var scrollToGameEvent = (ScrollToGameEvent) e;
                // Scrolls to the machine with animation; no selection is made.
                NavigateToMachine(scrollToGameEvent.Game.GameId, true);

                return true;
            }
            else if (e is ScrollToRoomEvent)
            {
                var scrollToRoomEvent = (ScrollToRoomEvent) e;
                NavigateToRoomBegin(scrollToRoomEvent.Game.Room, true);

                return true;
            }
            else if (e is GiftSharingEvent)
            {
                HandleSharingEventsAsync((GiftSharingEvent) e);

                return true;
            }
            else if (e is DivingEvent)
            {
                // A DivingEvent wraps another event; only the gift-sharing and rate-us cases are
                // unpacked.
                var subEvent = ((DivingEvent) e).Event;

                if (subEvent is GiftSharingEvent)
                {
                    HandleSharingEventsAsync((GiftSharingEvent) subEvent);
                    return true;
                }
                else if (subEvent is ShowRateUsPopupEvent)
                {
                    // The rate-us popup shows while no game is selected yet, or when GameIdToStart
                    // is -1; otherwise the event falls through to base.
                    if (!GameSelected.IsCompleted || GameIdToStart == -1)
                    {
                        ShowRateUsPopup();
                        return true;
                    }
                }
            }
            else if (e is LobbyTutorialEvent)
            {
                // Show false restores the EQ arrows and hides both tutorial arrows;
                // HideTutorialArrow also marks the hourly bonus arrow as seen.
                if (!((LobbyTutorialEvent) e).Show)
                {
                    _lobby.ShowEqArrows(_gameSession);
                    HideTutorialArrow();
                    _giftsWidgetController.HideTutorialArrow(false);
                }
                else
                {
                    ShowTutorial();
                }
            }
            else if (e is OpenPaymentPageEvent)
            {
                ShowPaymentPage(((OpenPaymentPageEvent)e).Type);
            }
            else if (e is OpenGiftsPageEvent)
            {
                _giftsWidgetController.ShowGiftsPage(((OpenGiftsPageEvent)e).PageType);
            }
            else if (e is OpenPiggyEvent)
            {
                _topPanelController?.ShowPiggy(false);
            }
            else if (e is UpdateGameFeatureEvent)
            {
                UpdateFeatureList();
                return true;
            }
            else if (e is ShowLobbyEvent)
            {
                _lobby.Visible = true;
                return true;
            }
            else if (e is HideLobbyEvent)
            {
                _lobby.Visible = false;
                return true;
            }
            else if (e is ShowBuyNextTierPopupEvent)
            {
                _topPanelController?.ShowBuyNextTierPopup();
            }
            return base.HandleEvent(e);
        }

        /// <summary>
        /// Runs the in-app controller for one message index, unlike RunInApps, which runs the
        /// first-run set.
        /// </summary>
        private async void ShowInApp(int index)
        {
            await
            this.CreateAndAddController<InAppMessageController, InAppResult>(_controllerFactory, _overlayFactory, controller =>
            {
                controller.IsCustomRun = true;
                controller.CustomIndex = index;
            });
        }

        /// <summary>
        /// Any failure of the rate-us controller is swallowed.
        /// </summary>
        private async void ShowRateUsPopup()
        {
            try
            {
                var t = await
                this.CreateAndAddController<RateUsController, RateUsResult>(_controllerFactory, _overlayFactory, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Facebook logins with message permission get the invite list with all friends
        /// preselected; anyone else gets the permission popup in LevelUp mode.
        /// </summary>
        private async void OpenInviteFriendsPopup()
        {
            var autentificated = _gameSession.LoginMode == LoginMode.Facebook;
            if (autentificated)
            {
                autentificated = await _socialNetwork.HasPermission(SocialNetworkPermission.SendingMessages);
            }

            if (autentificated)
            {
                await
                    this.CreateAndAddController<InviteFriendsController, string[]>(_controllerFactory, _overlayFactory,
                        controller =>
                        {
                            controller.UseOverlay = true;
                            controller.SelectAll = true;
                        });
            }
            else
            {
                await
                    this.CreateAndAddController<AquirePermissionController, AquireFrindPermissionResult>(_controllerFactory, _overlayFactory,
                        controller =>
                        {
                            controller.PopupMode = AquireFriendPermissionPopupMode.LevelUp;
                        });
            }
        }

        private async void ShowPaymentPage(TransactionSourceType? type)
        {
            // Sending LobbyTutorialEvent(false) through the bubbling path hides the tutorial
            // arrows before the payment page opens.
            DispatchBubblingEvent(new LobbyTutorialEvent(false));
            await
                _commandFactory.Get<OpenPaymentPageCommand>().Execute(this, type ?? TransactionSourceType.Unknown,
                    StopToken);
        }

        /// <summary>
        /// Hiding a visible hourly bonus arrow also sets the HourlyBonusCollected bit in
        /// HasSeenTutorial, so ShowTutorial will not offer it again until Show resets the field.
        /// </summary>
        private void HideTutorialArrow()
        {
            var tutorial = GetHBTutorialArrow();
            if (tutorial != null && tutorial.Visible)
            {
                _gamerSettings.HasSeenTutorial |= HourlyBonusCollected;
                tutorial.Visible = false;
            }
        }

        /// <summary>
        /// Returns the first Arrow under the hourly bonus button, or null when there is none.
        /// </summary>
        private SceneObject GetHBTutorialArrow()
        {
            var arrows = _lobby.HourlyBonusBtn.FindByType<Arrow>();
            if (arrows != null && arrows.Count > 0)
            {
                return arrows[0];
            }

            return null;
        }

        /// <summary>
        /// Applies the volume to every StreamingSceneObject in the lobby; ShowGoldenSpinRecovery
        /// uses 0 and 1 to mute and restore.
        /// </summary>
        private void SetSoundsVolume(float value)
        {
            foreach (var component in _lobby.FindByType<StreamingSceneObject>())
            {
                component.SoundModel.Volume = value;
            }
        }

        private async void HandleSharingEventsAsync(GiftSharingEvent e)
        {
            // With an AuthAliveController present, the share controller is parented to it and
            // built with its factory instead of this controller's.
            ControllerBase parentController = this;
            var controllerFactory = _controllerFactory;
            if (_authAliveController != null)
            {
                parentController = _authAliveController;
                controllerFactory = _authAliveController.ControllerContext;
            }


            await parentController.CreateAndAddController<ShareGiftController, Unit>(controllerFactory, null,
                controller => controller.Sharing = e.Sharing, null, null,
                _gameSession.LoginMode != LoginMode.Facebook);
        }

        /// <summary>
        /// Builds the hourly bonus widget and subscribes to purchases. After each purchase the
        /// steps run in order: promotions refresh after a delay without being awaited, then offers
        /// reload, features reload, hourly bonus info is fetched with errors ignored, the widget
        /// redraws and the payment page refreshes.
        /// </summary>
        private void InitHourlyBonus()
        {
            _hourlyBonusController = _controllerFactory.CreateEx<HourlyBonusWidgetController>().Set(c =>
            {
                c.Lobby = _lobby;
            }).Build();


            _purchasedWeakSubscribe = _sessionEventAggregator.Purchased.WeakSubscribe(this,
                async (o, e) =>
                {
                    UpdatePromotions();
                    await _personalOffersService.ReloadUserOffers();

                    await UpdateFeatureListAsync();
                    try
                    {
                        var info = await _bonusApi.GetHourlyBonus();
                        _gameSession.UpdateBonus(info);
                    }
                    catch
                    {
                    }

                    _hourlyBonusController.UpdateWidgetView();

                    UpdatePaymentPage();
                });

            AddController(_hourlyBonusController);
            // The hourly bonus canvas is created last, with DrawOrder 5 above the other canvases.
            _hourlyBonusCanvas = CreateCanvasAndAddToHierarchy(CanvasType.HourlyBonusCanvas);
        }

        /// <summary>
        /// Waits 5000 ms on the frame pulse before refreshing promotions; a cancelled wait is
        /// swallowed, and the StopToken check then skips the refresh.
        /// </summary>
        private async void UpdatePromotions()
        {
            try
            {
                await GameTimer.Wait(5000, Canvas.FramePulse, StopToken);
            }
            catch (OperationCanceledException)
            {
                //nothing
            }

            if (!StopToken.IsCancellationRequested)
            {
                _promotionService.UpdatePromotions();
            }
        }

        /// <summary>
        /// Refresh for the lobby payment page. A stop request or a disabled PaymentPage4 feature
        /// skips it. A response with a new rangeId replaces the cached page and raises the new-page
        /// badge; the first response is cached without a badge; the same rangeId keeps the cache.
        /// </summary>
        private async void UpdatePaymentPage()
        {
            var token = StopToken;
            if (token.IsCancellationRequested)
            {
                return;
            }

            if (!_gameSession.IsFeatureEnabled(GameFeature.PaymentPage4))
            {
                return;
            }

            var response =
                await _paymentSystem.UpdatePaymentPage<string>(PaymentPageType.Lobby,
                    new List<KeyValuePair<string, string>>(), ViewContext, StopToken);

            if (response != null && _gamerSettings.PaymentPage != null &&
                _gamerSettings.PaymentPage.rangeId != response.rangeId)
            {
                _gamerSettings.PaymentPage = response;
                _sessionEventAggregator.UpdateNewPPBadge.OnNext(true);
            }

            if (response != null && _gamerSettings.PaymentPage == null)
            {
                _gamerSettings.PaymentPage = response;
            }
        }

        /// <summary>
        /// Compares options by position: a count difference or the first unequal pair returns true.
        /// For old [a, b] and new [a, c] it returns true at index 1. Needs a cached PaymentPage.
        /// </summary>
        private bool IsPaymentPageChanged(List<Option<string>> options)
        {
            var oldOptions = _gamerSettings.PaymentPage.paymentPage.options;
            if (oldOptions.Count != options.Count)
            {
                return true;
            }

            for (var i = 0; i < options.Count; i++)
            {
                if (!options[i].Equals(oldOptions[i]))
                {
                    return true;
                }
            }


            return false;
        }

        private async void UpdateFeatureList()
        {
            await UpdateFeatureListAsync();
        }

        /// <summary>
        /// Returns at once when recovery is already flagged. A recoverable exception yields null;
        /// the flag is set only for a VipDrop response that asks for recovery, and |= never clears
        /// it.
        /// </summary>
        public async Task UpdateNeedRecovery()
        {
            if (_gameSession.NeedRecovery)
            {
                return;
            }

            var response = await Exec.AsyncBlock(() => _bonusApi.NeedRecover())
                .With(func =>
                    _executionStrategies.ReturnOnRecoverableException(func,
                        (NeedRecoveryResponse) null))
                .Build();

            _gameSession.NeedRecovery |= response != null && response.BonusType == BonusType.VipDrop &&
                                         response.needRecover;
        }

        /// <summary>
        /// Requests every GameFeature value. NoResponseException keeps the session's current
        /// features and returns null; any other failure stores an empty feature list and returns
        /// it.
        /// </summary>
        private async Task<FeatureDto[]> UpdateFeatureListAsync()
        {
            try
            {
                var info = await _lobbyApi.GetFeatures(EnumExt.EnumToArray<GameFeature>());
                _gameSession.SetFeatures(info);
                return info;
            }
            catch (NoResponseException)
            {
                return null;
            }
            catch
            {
                var features = new FeatureDto[0];
                _gameSession.SetFeatures(features);
                return features;
            }
        }

        /// <summary>
        /// Finishes offer initialization before triggering, with an overlay shown for the whole
        /// call.
        /// </summary>
        public async Task TriggerOffer()
        {
            using (_overlayFactory.Show(ViewContext))
            {
                await _personalOffersService.CompleteInitialize();
                await _personalOffersService.TriggerOffer(IsLoginStart
                    ? TriggerType.Login
                    : TriggerType.RoomChange);
            }
        }

        /// <summary>
        /// Startup sequence, run once. Subscriptions and user-info sync come first, then the wait
        /// for the scroll content; a stop request ends it there. Show is then started, followed by
        /// the popup chain in a fixed order, each awaited. Last, the theme animation starts and
        /// Started completes.
        /// </summary>
        protected override async void OnStart()
        {
            AddCustomLobbyBgSound();
            _topPanelController.SetSyncAnimationTask(WaitForHourlyEvent);

            _paymentRecoverMonitor.PurchaseRecovered += OnPurchaseRecovered;

            _socialNetworkUnauthorizedHandler.LoginRequire += SocialNetworkUnauthorizedHandlerOnLoginRequire;

            // Reports the install only on the first launch.
            if (_appSettings.LaunchCount == 1) _fbEventLogger.AppInstalled();

            await _commandFactory.Get<SyncUserInfoCommand>().Execute();

            // Nothing below runs until the scroll controller has loaded its content.
            await _lobbyScrollController.LoadTask;

            if (StopToken.IsCancellationRequested)
            {
                return;
            }

            _lobby.Sound?.Play();

            _roomSettingsRepository.Changed += OnRoomSettingsChanged;

            _remoteResourceDownloadQueue.DownloadFailed += OnRemoteResourceDownloadQueueDownloadFailed;

            // Show is async void and not awaited, so its tutorial sync runs alongside the popups
            // below.
            Show(TriggerType.Login);

            _notificationService.ShowPendingRichMessage();
            CheckWelcomeBonusSharedData();
            OnBeforeTasks?.Invoke();

            // Welcome popup only for zero experience (|experience| < 0.01), and then for either a
            // Welcome session with TRS and loyalty on, or a welcome bonus not yet collected; &&
            // binds tighter than ||.
            if (Math.Abs(_gameSession.UserInfo.experience) < 0.01 &&
                (_trsService.IsTrsAndLoyaltyEnabled && _gameSession.SessionType == SessionTypes.Welcome ||
                 !_classicAppSettings.IsWelcomeBonusCollected))
            {
                _welcomeShownTask = new TaskCompletionSource<bool>();
                await _showWelcomeScreenCommand.Execute(ViewContext, StopToken);
                // Marks the welcome bonus as collected after the popup, whatever the player chose.
                _classicAppSettings.IsWelcomeBonusCollected.Value = true;
                _welcomeShownTask.SetResult(true);
            }

            await RunInApps();
            await TriggerOffer();

            await ProcessEmailReminder(ArenaController.Source.LaunchArena);

            await ProcessRewardForUpdatePopup();

            // The trigger is read once here; the subscription keeps that value for the rest of the
            // session.
            var trigger = _personalOffersService.GeTrigger(TriggerType.LowLevelPlayer);
            _tournamentEndedWeakSubscribe = _sessionEventAggregator.TournamentEnded.WeakSubscribe(this,
                async (o, v) =>
                {
                    // Limit is the trigger value when positive, else 120. The offer fires for v in
                    // (limit - 3, limit]; with 120 that is above 117 up to 120.
                    var limit = trigger != null && trigger.value > 0 ? trigger.value : 120;
                    if (v <= limit && v > limit - 3)
                    {
                        await _personalOffersService.TriggerOffer(TriggerType.LowLevelPlayer);
                    }
                });
            BeginCristmasThemeAnimation(GameIdToStart);

            // Completes the current Started task, then replaces it so a later wait needs a new
            // completion.
            _startedTask.SetResult(true);
            _startedTask = new TaskCompletionSource<bool>();
        }

        private Task WaitForHourlyEvent(string eventName, CancellationToken token)
        {
            // With no lobby or no hourly bonus button the wait completes at once, so top panel
            // animations never wait on a missing object.
            return _lobby?.HourlyBonusBtn?.WaitForObjectEvent(eventName, token) ?? Task.FromResult(Unit.Nothing);
        }

        private void AddCustomLobbyBgSound()
        {
            _lobbyCustomBgSound.AddToContainer(() => _lobby.GetSoundContainer("BgSoundContainer", true, StopToken), StopToken, true);
        }

        /// <summary>
        /// Each recovery check is built from the previous _paymentUpdate and UpdateNeedRecovery,
        /// and stored so the next recovery builds on it.
        /// </summary>
        private async void OnPurchaseRecovered(PaymentRecoverInfo paymentRecoverInfo)
        {
            _paymentUpdate = Exec.AsyncBlock(() => _paymentUpdate)
                .With(async pu =>await UpdateNeedRecovery()).Build();

            await _paymentUpdate;
        }

        /// <summary>
        /// Errors are shown only for known, unlocked games; the popup is opened after switching to
        /// the game's context.
        /// </summary>
        private async void OnRemoteResourceDownloadQueueDownloadFailed(int gameId, RemoteResourceException remoteResourceException)
        {
            var game = _gameSession.Games.GetById(gameId);

            if (game == null || game.IsUnlocked(_gameSession.UserInfo.level, _loyaltyService.SocialStatus) == false)
            {
                return;
            }

            await SwitchContext.To(_game);

            await this.CreateAndShowPopup<GenericPopupResult>(_overlayFactory, () => _controllerUIFactory.CreateGenericPopup("Download Error", "OK", string.Format("Failed to download game '{0}'.", game.Name) + "\r\n", "Please try again."));
        }

        /// <summary>
        /// Merges the welcome bit between the session's TutorialSteps and local settings. Unless a
        /// Facebook login changed the user id, a locally collected bonus missing on the server is
        /// saved (steps 3 becomes 7). Otherwise the local flag is set from the server and later
        /// changes are saved.
        /// </summary>
        private void CheckWelcomeBonusSharedData()
        {
            var flag = _gameSession.TutorialSteps & WelcomeBonusCollected;
            var saveFlag = 0;

            if ((_gameSession.LoginMode != LoginMode.Facebook ||
                !_classicAppSettings.IsUserSnIdChanged(_gameSession.Session.UserSnId)) &&
                _classicAppSettings.IsWelcomeBonusCollected && flag != WelcomeBonusCollected)
            {
                saveFlag |= WelcomeBonusCollected;
            }
            else
            {
                _classicAppSettings.IsWelcomeBonusCollected.Value = flag == WelcomeBonusCollected;
                _classicAppSettings.IsWelcomeBonusCollected.ValueChanged += TutorialWelcomeBonusFlagValueChanged;
            }

            if (saveFlag > 0)
            {
                SaveTutorialFlag(saveFlag);
            }
        }

        /// <summary>
        /// Merges gift and hourly bonus bits from "TUTORIAL_STEPS" with local settings. Example:
        /// server 1 with the local bonus collected sets saveFlag to 2, and 1 | 2 = 3 is saved.
        /// Without a local bit, or after a Facebook user change, the local value is set from the
        /// server.
        /// </summary>
        public async Task CheckTutorialSharedData()
        {
            await Exec.AsyncBlock(async () =>
                {
                    var flag = await _lobbyApi.DataSaverGet("TUTORIAL_STEPS");
                    var giftFlag = flag & DailyGiftCollected;
                    var bonusFlag = flag & HourlyBonusCollected;
                    var saveFlag = 0;

                    var shouldClear = _gameSession.LoginMode == LoginMode.Facebook &&
                                      _classicAppSettings.IsUserSnIdChanged(_gameSession.Session.UserSnId);

                    if (!shouldClear && _gamerSettings.IsGiftCollected && giftFlag != DailyGiftCollected)
                    {
                        saveFlag |= DailyGiftCollected;
                    }
                    else
                    {
                        _gamerSettings.IsGiftCollected.Value = giftFlag == DailyGiftCollected;
                    }

                    if (!shouldClear && _gamerSettings.IsBonusCollected && bonusFlag != HourlyBonusCollected)
                    {
                        saveFlag |= HourlyBonusCollected;
                    }
                    else
                    {
                        _gamerSettings.IsBonusCollected.Value = bonusFlag == HourlyBonusCollected;
                    }

                    if (saveFlag > 0)
                    {
                        SaveTutorialFlag(saveFlag);
                    }
                })
                .With(
                    func =>
                        _executionStrategies.ExecuteOnException<Exception>(func, () =>
                            Task.Run(
                                () => Log.Info("Couldn't load tutorial shared data")))
                )
                .Build();
        }

        /// <summary>
        /// Replaces any existing arrow. With a tutorial active, the hourly bonus arrow wins when
        /// uncollected, unseen and the widget is in the Bonus state; otherwise the gift arrow shows
        /// when uncollected and unseen. The chosen flag's change handler then advances the
        /// tutorial.
        /// </summary>
        private void ShowTutorial()
        {
            DisposeTutorialArrow();

            if (_gamerSettings.HasTutorial)
            {
                _tutorialArrows =  _uiFactory.CreateAndInitialize<Arrow>();

                if (!_gamerSettings.IsBonusCollected &&
                    (_gamerSettings.HasSeenTutorial & HourlyBonusCollected) != HourlyBonusCollected &&
                    _hourlyBonusWidgetController.LocationState == HourlyBonusWidgetController.HbLocationState.Bonus)
                {
                    ShowBonusTurorialArrow();
                    _gamerSettings.IsBonusCollected.ValueChanged += TutorialBonusFlagValueChanged;
                }
                else if (!_gamerSettings.IsGiftCollected &&
                         (_gamerSettings.HasSeenTutorial & DailyGiftCollected) != DailyGiftCollected)
                {
                    ShowGiftTurorialArrow();
                    _gamerSettings.IsGiftCollected.ValueChanged += TutorialGiftFlagValueChanged;
                }
            }
        }

        /// <summary>
        /// Unsubscribes both tutorial handlers and hides the arrow without disposing it;
        /// DisposeTutorialArrow does the disposal.
        /// </summary>
        private void HideTutorial()
        {
            _gamerSettings.IsBonusCollected.ValueChanged -= TutorialBonusFlagValueChanged;
            _gamerSettings.IsGiftCollected.ValueChanged -= TutorialGiftFlagValueChanged;

            if (_tutorialArrows != null)
            {
                _tutorialArrows.Visible = false;
            }
        }

        /// <summary>
        /// Fires on any change of the flag, and saves the bit regardless of the new value before
        /// moving to the next arrow.
        /// </summary>
        private void TutorialBonusFlagValueChanged(bool flag)
        {
            DisposeTutorialArrow();
            SaveTutorialFlag(HourlyBonusCollected);
            ShowTutorial();
        }

        private void TutorialGiftFlagValueChanged(bool flag)
        {
            DisposeTutorialArrow();
            SaveTutorialFlag(DailyGiftCollected);
            ShowTutorial();
        }

        private void TutorialWelcomeBonusFlagValueChanged(bool flag)
        {
            SaveTutorialFlag(WelcomeBonusCollected);
        }

        /// <summary>
        /// Read-modify-write of the server value: with 1 stored and flag 2, 3 is posted. Errors are
        /// only logged.
        /// </summary>
        private async void SaveTutorialFlag(int flag)
        {
            try
            {
                var tutorialSteps = await _lobbyApi.DataSaverGet("TUTORIAL_STEPS");
                await _lobbyApi.DataSaverPost("TUTORIAL_STEPS", (tutorialSteps | flag));
            }
            catch (Exception e)
            {
                Log.Error("Couldn't save tutorial data", e);
            }
        }

        private void ShowGiftTurorialArrow()
        {
            // HideEqArrows is given the arrow and its type before the arrow is moved under the
            // gift button.
            _lobby.HideEqArrows(_tutorialArrows, (int) Arrow.ArrowType.Gift, _gameSession);
            _lobby.GiftBtn.AddChild(_tutorialArrows);
            _tutorialArrows.Modes_ShowArrowToGifts();
            _tutorialArrows.ShowEqStyle(_gameSession);
        }

        private void ShowBonusTurorialArrow()
        {
            _lobby.HideEqArrows(_tutorialArrows, (int) Arrow.ArrowType.Bbox, _gameSession);
            _lobby.HourlyBonusBtn.AddChild(_tutorialArrows);
            _tutorialArrows.Modes_ShowArrowToBonus();
            _tutorialArrows.ShowEqStyle(_gameSession);
        }

        /// <summary>
        /// The first-run in-app message may name a machine; only OpenMachine results with an id
        /// above 0 set GameIdToStart.
        /// </summary>
        private async Task RunInApps()
        {
            var result = await this.CreateAndAddController<InAppMessageController, InAppResult>(_controllerFactory, _overlayFactory,
                controller => { controller.IsFirstRun = true; });

            if (result.IsCompleted && result.Result != null && result.Result.Type == InAppResultType.OpenMachine &&
                result.Result.GameId > 0)
            {
                GameIdToStart = result.Result.GameId;
            }
        }

        /// <summary>
        /// Returns false without work when the controller is no longer alive. Waits for the top
        /// panel's personal offer first; the coupon check runs only if the arena check says no.
        /// </summary>
        public async Task<bool> ProcessEmailReminder(ArenaController.Source source)
        {
            if (!IsControllerAlive)
            {
                return false;
            }

            await _topPanelController.GetPersonalOfferTask();

            bool shouldShowEmailReminderPopup = await _emailReminderService.ShouldInArena(source);
            if (shouldShowEmailReminderPopup || await _emailReminderService.ShouldShowAterCoupon())
            {
                await CreateEmailReminderPopupController();
                return true;
            }

            return false;
        }

        private async Task ProcessRewardForUpdatePopup()
        {
            // Skipped while recovery is pending; ShowGoldenSpinRecovery calls this again after
            // clearing the flag.
            if (_gameSession.UserInfo.RewardForUpdateStatus == RewardForUpdateStatus.ShowPopupAndGift &&
                !_gameSession.NeedRecovery)
            {
                await
                    this.CreateAndShowPopup<Unit>(_overlayFactory, CreateRewardAfterUpdatePopup);

                if (!StopToken.IsCancellationRequested)
                {
                    // After the popup the gifts page opens on the reward tab, unless the
                    // controller is stopping.
                    _giftsWidgetController.ShowGiftsPage(GiftPageType.RewardFromUpdate);
                }
            }
        }

        private Popup<Unit> CreateRewardAfterUpdatePopup()
        {
            var popup = _uiFactory.CreateAndInitialize<RewardAfterUpdate>();
            var contract = new PopupContract<Unit>(popup);
            // The popup's OK button closes the contract with Unit.Nothing, which ends the awaiting
            // CreateAndShowPopup.
            popup.OkCommand = () => contract.DoClose(Unit.Nothing);
            return contract;
        }

        private Task CreateEmailReminderPopupController()
        {
            return
                this.CreateAndAddController<AquirePermissionController, AquireFrindPermissionResult>(_controllerFactory, _overlayFactory, controller => { controller.PopupMode = AquireFriendPermissionPopupMode.Email; });
        }

        /// <summary>
        /// Reverses the subscriptions made by OnStart and Show; the loyalty and purchase
        /// subscriptions stay until OnDispose.
        /// </summary>
        protected override void OnStop()
        {
            _paymentRecoverMonitor.PurchaseRecovered -= OnPurchaseRecovered;
            if (_lobbyScrollController != null)
            {
                _lobbyScrollController.OnRoomChanged -= OnRoomChanged;
            }

            if (_updatePPTimer != null)
            {
                _updatePPTimer.Stop();
                _updatePPTimer.Elapsed -= UpdatePaymentPage;
            }

            _roomSettingsRepository.Changed -= OnRoomSettingsChanged;
            _remoteResourceDownloadQueue.DownloadFailed -= OnRemoteResourceDownloadQueueDownloadFailed;
            _socialNetworkUnauthorizedHandler.LoginRequire -= SocialNetworkUnauthorizedHandlerOnLoginRequire;

            _tournamentEndedWeakSubscribe?.Dispose();

            Hide();
        }

        /// <summary>
        /// Removes child controllers and clears their callbacks before detaching the lobby, then
        /// drops references so nothing reaches the disposed views.
        /// </summary>
        protected override void OnDispose()
        {
            _loyaltyService.Updated -= OnLoyaltyServiceUpdated;

            RemoveController(_uiSoundController);
            ShowingBehaviorHelper.UiSound = null;

            if (_lobbyScrollController != null)
            {
                RemoveController(_lobbyScrollController);

                _lobbyScrollController.SelectAction = null;
                _lobbyScrollController.RemoveAction = null;
                _lobbyScrollController.DownloadedAction = null;
                _lobbyScrollController = null;
            }


            if (_giftsWidgetController != null)
            {
                RemoveController(_giftsWidgetController);
                _giftsWidgetController = null;
            }

            if (_hourlyBonusController != null)
            {
                RemoveController(_hourlyBonusController);
                _hourlyBonusController = null;
            }

            _purchasedWeakSubscribe.Dispose();
            _setSoundSubscription.Dispose();
            DisposeTutorialArrow();

            _canvas.RemoveChild(_lobby);
            _lobby = null;
            _rootArenaView?.Dispose();
            _rootArenaView = null;
            _topPanelController = null;
            LoadJob = null;
        }

        /// <summary>
        /// A parented arrow is only removed from its parent; an unparented one is disposed.
        /// </summary>
        private void DisposeTutorialArrow()
        {
            if (_tutorialArrows != null)
            {
                var parent = _tutorialArrows.Parent;
                if (parent != null)
                    parent.RemoveChild(_tutorialArrows);
                else
                    _tutorialArrows.Dispose();
                _tutorialArrows = null;
            }
        }

        /// <summary>
        /// Undoes Show. The top panel is detached only while this controller owns it, and gets a
        /// no-op animation wait so it does not wait on lobby buttons; the room selector handlers
        /// are removed, the root view leaves the canvas, and the tutorial is hidden.
        /// </summary>
        public void Hide()
        {
            if (_topPanelController?.Parent == this)
            {
                _topPanelController.Parent = null;
                _topPanelController.SetSyncAnimationTask((eventName, token) => Task.FromResult(Unit.Nothing));
                _topPanelController.Stop();
                _topPanelController.SetCanvas(null);
                _topPanelController.SetViewContext(null);
                _topPanelController.SetBackToLobbyButtonActive(true);
            }

            if (_topPanelController?.RoomSelectorController?.RoomSelector != null)
            {
                _topPanelController.RoomSelectorController.RoomSelector.RoomSelected -= OnRoomSelected;
                _topPanelController.RoomSelectorController.RoomSelector.GameSelected -= OnOpenToAllGameSelected;
                _topPanelController.RoomSelectorController.RoomSelector.SelectorOpen -= OnCasinoSelectorOpen;
                _topPanelController.RoomSelectorController.BannerClicked -= OnBannerClick;
            }

            Canvas?.RemoveChild(_rootArenaView, ComponentRemoveMode.None);
            HideTutorial();
        }

        /// <summary>
        /// Entry point for every lobby visit. It gets a new selection source, takes over the top
        /// panel, and wires the room selector. It syncs tutorial flags, then shows arrows,
        /// promotions and the theme check. Returns early if stopped before or after the sync.
        /// </summary>
        public async void Show(TriggerType enterType = TriggerType.RoomChange,
            ArenaDestination backToLobbyDestination = ArenaDestination.Default)
        {
            _gameSelected = new TaskCompletionSource<GameSelectResult>();
            
            var token = StopToken;
            if (token.IsCancellationRequested)
            {
                return;
            }

            _topPanelController.Parent = this;
            _topPanelController.SetViewContext(ViewContext);
            _topPanelController.SetCanvas(_topCanvas);
            _topPanelController.SetSyncAnimationTask(WaitForHourlyEvent);
            _topPanelController.Start();
            _topPanelController.SetBackToLobbyButtonActive(false);

            Canvas.AddChild(_rootArenaView);

            _topPanelController.RoomSelectorController.RoomSelector.RoomSelected += OnRoomSelected;
            _topPanelController.RoomSelectorController.RoomSelector.GameSelected += OnOpenToAllGameSelected;
            _topPanelController.RoomSelectorController.RoomSelector.SelectorOpen += OnCasinoSelectorOpen;
            _topPanelController.RoomSelectorController.BannerClicked += OnBannerClick;

            // Clears any linked download cancellation left from an earlier visit.
            ResetDownloadCancellationSource();

            // Reset on each entry so arrows hidden in an earlier visit can show again.
            _gamerSettings.HasSeenTutorial = 0;
            await CheckTutorialSharedData();
            // Re-read after the await, since the controller may have stopped during the server
            // sync.
            token = StopToken;
            if (token.IsCancellationRequested)
            {
                return;
            }

            _lobby.ShowEqArrows(_gameSession);
            ShowTutorial();

            _topPanelController.ShowPromotion();

            CheckCristmasTheme(enterType);

            // Only a room-change entry from the back-to-lobby trigger counts and fires the
            // room-change offer.
            if (enterType == TriggerType.RoomChange &&
                backToLobbyDestination == ArenaDestination.BackToLobbyTrigger)
            {
                _gamerSettings.BackToLobbyCounter.Value++;
                using (_overlayFactory.Show(ViewContext))
                {
                    await _personalOffersService.TriggerOffer(TriggerType.RoomChange);
                }
            }

            _lobby.WithEarthQuake(this, _controllerFactory, _gameSession, _gamerSettings, _dynamicConfig, enterType, _welcomeShownTask?.Task, StopToken);
        }

        /// <summary>
        /// Shows the optional update popup at most once per date string, and only for soft-update
        /// sessions; the date is stored before the popup opens.
        /// </summary>
        public async Task ShowSoftUpdatePopup()
        {
            var today = DateTime.Today.ToString();
            if (_gameSession.IsSoftUpdate && _gamerSettings.HasSeenSoftUpdateToday != today)
            {
                _gamerSettings.HasSeenSoftUpdateToday.Value = today;
                await ShowOptionalUpdateAvailablePopup();
            }
        }

        private async Task ShowOptionalUpdateAvailablePopup()
        {
            var result = await
                this.CreateAndShowPopup<bool>(_overlayFactory, _loginControllerUI.CreateOptionalUpdateAvailablePopup);
            if (result.IsCompleted && result.Result)
            {
                _applicationMarketplace.OpenUpdatePage();
            }
        }

        /// <summary>
        /// Open-to-all and new-game labels pick the matching machine index in the room; any other
        /// state scrolls to index 0.
        /// </summary>
        private async void OnOpenToAllGameSelected(int roomId, LabelState state)
        {
            var index = 0;
            switch (state)
            {
                case LabelState.GameOpenToAll:
                    index = _lobbyScrollController.GetOpenToAllGameIndex(roomId);
                    break;
                case LabelState.NewGame:
                    index = _lobbyScrollController.GetNewGameIndex(roomId);
                    break;
            }

            await AnimateScroll(MachineAnimationTimeMultiplyer, _lobbyScrollController.GetCurrentPosition().X, 
                _lobbyScrollController.GetMachinePosition(_lobbyScrollController.GetRoomIndex(roomId), index),
                v => _lobbyScrollController.SetCurrentPosition(new Vector2D(v)));
        }

        /// <summary>
        /// The theme id is the highest enabled value in _cristmasFeatures, or -1. A change
        /// re-applies the theme and sound only when none was applied before. On room changes the
        /// animation restarts after 100 ms when the theme changed or was not running.
        /// </summary>
        private async void CheckCristmasTheme(TriggerType enterType)
        {
            var maxFeature = _cristmasFeatures.Max(f => _gameSession.Features.Contains(f) ? (int) f : -1);
            var themeChanged = false;
            if (maxFeature != _lastCristmasTheme)
            {
                if (_lastCristmasTheme == -1)
                {
                    _lobby.WithExternalTheme(_eventThemeService, _gameSession);
                    AddCustomLobbyBgSound();
                }
                themeChanged = true;
                _lastCristmasTheme = maxFeature;
            }
            if (enterType == TriggerType.RoomChange)
            {
                if (themeChanged || !_isCristmasRun)
                {
                    await Task.Delay(100);
                    if (themeChanged)
                    {
                        _isCristmasRun = false;
                    }
                    BeginCristmasThemeAnimation(GameIdToStart);
                }
            }
        }

        private void OnBannerClick(UserMessage message)
        {
            _lobbyScrollController.HandleBannerMessage(message);
        }

        private void OnCasinoSelectorOpen()
        {
            _topPanelController.RoomSelectorController.SelectRoom(
                _lobbyScrollController.GetCasinoRoomSelectorIndex());
        }

        private async void OnRoomSelected(int roomId)
        {
            await AnimateScroll(MachineAnimationTimeMultiplyer, _lobbyScrollController.GetCurrentPosition().X,
                _lobbyScrollController.GetMachinePosition(_lobbyScrollController.GetRoomIndex(roomId), 0),
                v => _lobbyScrollController.SetCurrentPosition(new Vector2D(v)));
        }

        public Task<bool> ShowTrsTutorial()
        {
            return _topPanelController.ShowTrsInfo();
        }

        public void SelectRoomInRoomSelector(int roomId)
        {
            _topPanelController.RoomSelectorController.SelectRoom(roomId);
        }

        private void UpdateBanners()
        {
            _bannerService.UpdateBannerData(true);
        }

        /// <summary>
        /// Rebuilds the scroll with the full game list whenever room settings change.
        /// </summary>
        public void OnRoomSettingsChanged()
        {
            ReinitLobbyScroll(_gameSession.Games.All, _gameSession.UserInfo.level, _loyaltyService.SocialStatus);
        }

        /// <summary>
        /// A negative roomId rebuilds without selecting a room.
        /// </summary>
        public void ReinitLobby(IEnumerable<GameModel> games, int roomId)
        {
            ReinitLobby(games);
            if (roomId >= 0)
            {
                _topPanelController.RoomSelectorController.SelectRoom(roomId);
            }
        }

        public void ReinitLobby(IEnumerable<GameModel> games)
        {
            ReinitLobbyScroll(games, _gameSession.UserInfo.level, _loyaltyService.SocialStatus);
            UpdateBanners();
        }

        /// <summary>
        /// Rebuilds the scroll and keeps the current position. It then registers missing bundles
        /// and sends each unlocked game that is neither downloaded nor pending to
        /// ProcessNewUnlockedBundles, with the list of locked available games.
        /// </summary>
        private async void ReinitLobbyScroll(IEnumerable<GameModel> games, int userLevel, LoyaltyStatus loyaltyStatus)
        {
            var cp = _lobbyScrollController.GetCurrentPosition();
            var gl = games.ToList();
            await _lobbyScrollController.InitializeLobby(gl);

            _topPanelController.RoomSelectorController.SetCasinos(gl);

            _lobbyScrollController.SetCurrentPosition(cp);

            AddGames(gl, userLevel, loyaltyStatus);

            var ntl = gl.Where(IsGameAndNotUnlocked).Select(r => r.GameId).ToList();
            var nadl = gl.Where(IsGameAndAvailableDefaultAndNotUnlocked).Select(r => r.GameId).ToList();

            // Each unlocked id is removed from the locked list if present.
            foreach (var newPendingGameId in nadl)
            {
                ntl.Remove(ntl.FirstOrDefault(gameId => gameId == newPendingGameId));
            }

            foreach (var newPendingGameId in nadl)
            {
                _remoteResourceManager.ProcessNewUnlockedBundles(ntl,
                    !gl.FirstOrDefault(g => g.GameId == newPendingGameId).IsTemporaryUnlocked, newPendingGameId);
            }

            bool IsGameAndNotUnlocked(GameModel g)
            {
                return g.IsAvailable && !g.IsEmbedded && !g.IsUnlocked(_gameSession.UserInfo.level, _loyaltyService.SocialStatus);
            }

            bool IsGameAndAvailableDefaultAndNotUnlocked(GameModel g)
            {
                return !g.IsEmbedded &&
                       !_remoteResourceManager.GetStatus(g.GameId).IsDownloaded && !_remoteResourceManager.GetStatus(g.GameId).IsPending &&
                       g.IsUnlocked(_gameSession.UserInfo.level, _loyaltyService.SocialStatus);
            }
        }

        /// <summary>
        /// Registers download bundles for non-embedded games the manager does not know yet; with no
        /// known bundle ids it stops. Unlocked, available games go in one list, the rest in the
        /// other: for new ids {7, 8, 9} with 7 and 9 unlocked that gives [7, 9] and [8].
        /// </summary>
        private void AddGames(List<GameModel> games, int userLevel, LoyaltyStatus loyaltyStatus)
        {
            (_remoteResourceProvider as RemoteResourceProvider)?.SetGames(games);

            var allBundleIds = _remoteResourceManager.GetAllBundeIds();
            if (allBundleIds.Length == 0)
            {
                return;
            }

            var filteredGames = games.Where(g => !g.IsEmbedded && !allBundleIds.Contains(g.GameId)).ToList();
            if (filteredGames.Count <= 0)
            {
                return;
            }

            var ni = filteredGames.Where(g => g.IsAvailable && g.IsUnlocked(userLevel, loyaltyStatus)).Select(g => g.GameId).ToList();

            var nd = filteredGames.Select(i => i.GameId).Except(ni).ToList();

            var bundles = filteredGames.Select(g => new RemoteResourceBundle<int, RemoteResource>() {Id = g.GameId}).ToArray();
            _remoteResourceManager.ProcessNewBundles(bundles, ni, nd);
        }

        /// <summary>
        /// Hooked to UpdateLobbyCommand in InitUpdate; refreshes jackpots and the TRS widget, syncs
        /// user info, then updates the gifts widget.
        /// </summary>
        public async void UpdateLobbyView()
        {
            var token = StopToken;
            if (token.IsCancellationRequested)
            {
                return;
            }

            UpdateJackpotCabinets();
            _featureWidget.UpdateTrsPromoWidget();
            await _commandFactory.Get<SyncUserInfoCommand>().Execute();

            _giftsWidgetController?.UpdateWidget();
        }

        private void UpdateJackpotCabinets()
        {
            foreach (var game in _gameSession.Games.All)
            {
                if (game.IsSelfProgressiveJackpot)
                {
                    game.ProgressiveRefresh();
                }
            }
        }

        /// <summary>
        /// Unsubscribes itself first so one relogin flow runs at a time. A completed null result
        /// returns to login, a user info logs in again, and a cancelled flow does neither. The
        /// child view context is disposed in every case.
        /// </summary>
        private async void SocialNetworkUnauthorizedHandlerOnLoginRequire()
        {
            _socialNetworkUnauthorizedHandler.LoginRequire -= SocialNetworkUnauthorizedHandlerOnLoginRequire;

            await SwitchContext.To(_game);
            var viewContext = ViewContext.CreateChild();
            try
            {
                var loginContainerResult =
                    await
                        this.CreateAndAddController<SocialNetworkLoginController, SocialNetworkUserInfo>(_controllerFactory, _overlayFactory,
                            controller => { controller.Source = "relogin_in_arena"; }, null, viewContext);
                if (loginContainerResult.IsCompleted && loginContainerResult.Result == null)
                {
                    DispatchBubblingEvent(new ReturnToLogin());
                }
                else if (loginContainerResult.IsCompleted && loginContainerResult.Result != null)
                {
                    DispatchBubblingEvent(new LoginEvent(loginContainerResult.Result));
                }
            }
            finally
            {
                viewContext?.Dispose();
            }
        }

        public async Task ShowTrsIntroduction()
        {
            await _showTrsIntroductionPopupCommand.Execute(this);
        }

        public void NavigateToMachine(int gameId, bool withAnimation = false)
        {
            _lobbyScrollController.NavigateToMachineByGameId(gameId, withAnimation);
        }

        /// <summary>
        /// Animated moves scroll to the room's first machine; the other path jumps through the
        /// scroll controller.
        /// </summary>
        public async void NavigateToRoomBegin(int roomId, bool withAnimation)
        {
            if (withAnimation)
            {
                await AnimateScroll(MachineAnimationTimeMultiplyer, _lobbyScrollController.GetCurrentPosition().X,
                    _lobbyScrollController.GetMachinePosition(_lobbyScrollController.GetRoomIndex(roomId), 0),
                    v => _lobbyScrollController.SetCurrentPosition(new Vector2D(v)), false);
            }
            else
            {
                _lobbyScrollController.NavigateToMachineByRoomId(roomId, withAnimation);
            }
        }

        /// <summary>
        /// Animated: scrolls to the room's end, pauses 200 ms, then sweeps slowly back to its
        /// start.
        /// </summary>
        public async void NavigateAndShowRoom(int roomId, bool withAnimation)
        {
            if (withAnimation)
            {
                await AnimateScroll(MachineAnimationTimeMultiplyer, _lobbyScrollController.GetCurrentPosition().X,
                    _lobbyScrollController.GetCasinoEnd(roomId),
                    v => _lobbyScrollController.SetCurrentPosition(new Vector2D(v)), false);

                await LockedWait(200);
                await AnimateScroll(RoomAnimationTimeMultiplyer, _lobbyScrollController.GetCurrentPosition().X,
                    _lobbyScrollController.GetCasinoBegin(roomId),
                    v => _lobbyScrollController.SetCurrentPosition(new Vector2D(v)), false);
            }
            else
            {
                _lobbyScrollController.NavigateToMachineByRoomId(roomId, withAnimation);
            }
        }

        /// <summary>
        /// OnRoomSelected is detached while the tutorial selects room -1 and scrolls, so those
        /// selections do not start competing scrolls; it is reattached at the end.
        /// </summary>
        public async Task ShowRoomTutorial(bool isRoom, int newRoomId)
        {
            var roomSelectorController = _topPanelController.RoomSelectorController;

            roomSelectorController.RoomSelector.RoomSelected -= OnRoomSelected;
            roomSelectorController.TutorialRoomId = newRoomId;
            roomSelectorController.SelectRoom(-1);

            await _topPanelController.ShowMachinesTutorial();
            await LockedWait(500);

            await AnimateScroll(MachineAnimationTimeMultiplyer, _lobbyScrollController.GetCurrentPosition().X,
                _lobbyScrollController.GetCasinoEnd(roomSelectorController.TutorialRoomId),
                v => _lobbyScrollController.SetCurrentPosition(new Vector2D(v)), false);

            await LockedWait(200);
            await AnimateScroll(RoomAnimationTimeMultiplyer, _lobbyScrollController.GetCurrentPosition().X,
                _lobbyScrollController.GetCasinoBegin(roomSelectorController.TutorialRoomId),
                v => _lobbyScrollController.SetCurrentPosition(new Vector2D(v)), false);

            roomSelectorController.RoomSelector.RoomSelected += OnRoomSelected;
        }

        /// <summary>
        /// Sorts by room then position and appends a coming-soon stub in the highest room. Needs at
        /// least one game, as Max throws on an empty sequence.
        /// </summary>
        private static IEnumerable<GameModel> GetGameInfos(IEnumerable<GameModel> gameInfos)
        {
            var infos = gameInfos.OrderBy(item => item.Room).ThenBy(item => item.Position).ToList();
            var lastRoom = infos.Max(item => item.Room);
            var comingSoon = GameModel.CreateStub();
            comingSoon.IsComingSoon = true;
            comingSoon.Room = lastRoom;
            infos.Add(comingSoon);
            return infos;
        }

        public int GetLastOpennedRoomId()
        {
            var games = _gameSession.Games.All.OrderBy(g => g.Position);
            // Room of the last game by position whose regular unlock level is at most the user's
            // level; 0 when there is none.
            return games.LastOrDefault(g => g.UnlockedAsRegularFromLevel <= _gameSession.UserInfo.level)?.Room ?? 0;
        }

        /// <summary>
        /// Only for players without a tutorial and with one of the room tutorial features; every
        /// other case returns -1. The stored value t is raised to the server's "OPEN_ROOM_TYPE"; a
        /// failed request returns -1.
        /// </summary>
        public async Task<int> GetTutorialRoomId()
        {
            if (_gamerSettings.HasTutorial == false &&
                (_gameSession.IsFeatureEnabled(GameFeature.ClassicRoomTutorial1) ||
                 _gameSession.IsFeatureEnabled(GameFeature.ClassicRoomTutorial2)))
            {
                var t = _userSettingsProvider.GetProperty<int>("IsTutorialShown");

                using (_overlayFactory.Show(ViewContext))
                {
                    int roomType;
                    try
                    {
                        roomType = await _lobbyApi.DataSaverGet("OPEN_ROOM_TYPE");
                    }
                    catch
                    {
                        return -1;
                    }

                    if (roomType >= t)
                        t.Value = roomType;
                }

                var roomGames = GetGameInfos(_gameSession.Games.All).ToList().GroupBy(i => i.Room).OrderBy(item => item.Key).ToArray();
                var unlockedGame = 0;

                if (roomGames.Length > 0)
                {
                    // Scanning from the highest room down stops at the first key above t, so it
                    // picks the highest such room: rooms 0 to 3 with t = 1 give 3.
                    for (var i = roomGames.Length - 1; i >= 0; i--)
                    {
                        if (roomGames[i].Key > t)
                        {
                            unlockedGame = roomGames[i].Key;
                            break;
                        }
                    }
                }

                // Returns -1 when no room lies above t.
                if ((int) t >= unlockedGame)
                {
                    return -1;
                }

                return unlockedGame;
            }

            return -1;
        }

        /// <summary>
        /// Waits on the frame pulse with an invisible overlay shown for the whole wait.
        /// </summary>
        public async Task LockedWait(int millisiconds)
        {
            using (_invisibleOverlayFactory.Show(ViewContext))
            {
                await GameTimer.Wait(millisiconds, Canvas.FramePulse);
            }
        }

        /// <summary>
        /// Distances of Speed (10) or less jump straight to the target. Longer ones ease in over
        /// |from - to| / Speed / timeMultiplyer, for example 500 / 10 / 0.5 = 100. With
        /// withPostTween a wobble follows, its target capped at Speed or half the distance.
        /// </summary>
        public async Task AnimateScroll(float timeMultiplyer, float fromPosition, float toPosition,
            Action<float> action, bool withPostTween = true)
        {
            using (_invisibleOverlayFactory.Show(ViewContext))
            {
                if (Math.Abs(fromPosition - toPosition) > Speed)
                {
                    var tcs = new TaskCompletionSource<bool>();
                    _animator = new Animator(_game.FramePulse);
                    var time = (float) Math.Abs((fromPosition - toPosition) / Speed) / timeMultiplyer;
                    _animator.LinearInterpolationWithDone(time, fromPosition, toPosition, action,
                        (float t) => Sine.EaseIn(t), () =>
                        {
                            if (withPostTween)
                            {
                                _finalTween = new Animator(_game.FramePulse);
                                _finalTween.LinearInterpolationWithDone(time / 3, toPosition,
                                    toPosition + Math.Min((float) Speed, Math.Abs(fromPosition - toPosition) / 2) *
                                    Math.Sign(fromPosition - toPosition), action,
                                    (float t) => (float) (0 - Math.Sin(2 * Math.PI * t) * 1),
                                    () => tcs.SetResult(true));
                            }
                            else
                            {
                                tcs.SetResult(true);
                            }
                        });
                    await tcs.Task;
                }
                else
                {
                    action.Invoke(toPosition);
                }
            }
        }

        public async Task NavigateToRoomMachine(int gameId, bool withAnimation)
        {
            if (withAnimation)
            {
                // Scrolls to the position GetMachinePosition gives for this id.
                await AnimateScroll(MachineAnimationTimeMultiplyer, _lobbyScrollController.GetCurrentPosition().X,
                    _lobbyScrollController.GetMachinePosition(gameId),
                    v => _lobbyScrollController.SetCurrentPosition(new Vector2D(v)), false);
            }
            else
            {
                _lobbyScrollController.NavigateToMachineByGameId(gameId, withAnimation);
            }
        }

        public async Task NavigateToRoom(int roomId, bool withAnimation)
        {
            if (withAnimation)
            {
                await AnimateScroll(MachineAnimationTimeMultiplyer, _lobbyScrollController.GetCurrentPosition().X,
                    _lobbyScrollController.GetCasinoEnd(roomId),
                    v => _lobbyScrollController.SetCurrentPosition(new Vector2D(v)), false);

                await LockedWait(200);
                await AnimateScroll(RoomAnimationTimeMultiplyer, _lobbyScrollController.GetCurrentPosition().X,
                    _lobbyScrollController.GetCasinoBegin(roomId),
                    v => _lobbyScrollController.SetCurrentPosition(new Vector2D(v)), false);
            }
            else
            {
                _lobbyScrollController.NavigateToMachineByRoomId(roomId, withAnimation);
            }
        }

        /// <summary>
        /// Fetches the games list again; the session keeps the old one when that fails.
        /// </summary>
        public Task<bool> SyncGamesInfo()
        {
            return _commandFactory.Get<SyncGamesInfoCommand>().Execute(ViewContext, StopToken);
        }

        /// <summary>
        /// Runs only when recovery is flagged: golden spin in recovery mode, then rate-us, under an
        /// invisible overlay. A failure is reported and rethrown, leaving the flag set and the
        /// volume unrestored.
        /// </summary>
        public async Task ShowGoldenSpinRecovery()
        {
            if (!_gameSession.NeedRecovery)
            {
                return;
            }

            using (_invisibleOverlayFactory.Show(ViewContext))
            {
                try
                {
                    await this.CreateAndAddController<GoldenSpinController, Unit>(_controllerFactory, _overlayFactory,
                        c => c.RecoveryFlow = true, () => SetSoundsVolume(0), null, false);
                    await this.CreateAndAddController<RateUsController, RateUsResult>(_controllerFactory, _overlayFactory,
                        null, null, null, false);
                }
                catch (Exception e)
                {
                    _eventStreaming.SendEvent(new SofImpressionFailEvent(e));
                    throw;
                }

                SetSoundsVolume(1);
            }

            // Cleared before ProcessRewardForUpdatePopup, which is skipped while recovery is
            // pending.
            _gameSession.NeedRecovery = false;
            await ProcessRewardForUpdatePopup();
        }

        public void ProcessTopPanelTooltip()
        {
            _topPanelController?.ShowTooltipOnReturnToLobby();
        }

        public Task<bool> ProcessPiggyInfo()
        {
            // Returns null, not a task, when there is no top panel controller.
            return _topPanelController?.ProcessPiggyInfo();
        }

        public Task<bool> Process3PO()
        {
            return _showDailySpecialOfferCommand.Execute(this, StopToken);
        }

        /// <summary>
        /// Starts the theme animation once. It returns when gameId is not -1, the animation already
        /// runs, or the lobby is gone. The missing DarkScreen, Lights and Snow objects are skipped.
        /// </summary>
        private void BeginCristmasThemeAnimation(int gameId)
        {
            if (gameId != -1 || _isCristmasRun || _lobby == null)
            {
                return;
            }

            _isCristmasRun = true;

            var darkScreen = _lobby.FindById<SceneObject>("DarkScreen");
            darkScreen?.StateMachine.SendEvent(new ParamEvent<string>("show_dark"));
            var lights = _lobby.FindById<SceneObject>("Lights");
            lights?.StateMachine.SendEvent(new ParamEvent<string>("on"));
            var snow = _lobby.FindById<SceneObject>("Snow");
            snow?.StateMachine.SendEvent(new ParamEvent<string>("show"));
        }

        /// <summary>
        /// Each canvas is drawn in CanvasType order and named "ArenaController." plus the type,
        /// such as "ArenaController.TopPanel"; _rootArenaView must already exist.
        /// </summary>
        private SceneObject CreateCanvasAndAddToHierarchy(CanvasType canvasType)
        {
            var canvas = new SceneObject(_rootArenaView.Game)
            {
                DrawOrder = (int) canvasType,
                Id = "ArenaController." + canvasType
            };
            _rootArenaView.AddChild(canvas);
            return canvas;
        }

        /// <summary>
        /// The ordinal of each value is the canvas DrawOrder, from ArenaPanel 0 to
        /// HourlyBonusCanvas 5.
        /// </summary>
        private enum CanvasType
        {
            ArenaPanel,
            BottomPanel,
            Tournamania,
            TopPanel,
            ViewContext,
            HourlyBonusCanvas
        }
    }
}
