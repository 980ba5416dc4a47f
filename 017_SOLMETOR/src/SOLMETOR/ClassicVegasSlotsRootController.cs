/*
 * Drives the app after login: it runs a loading step, builds the lobby and then loops between the
 * lobby and one slot machine at a time until a logout result or a GoToHellClub selection ends the
 * loop. Process and ProcessLoadInternal own that flow. The nested GamesManager filters the
 * session's games down to the playable ones and works out the start game, cyclic next/previous
 * switching and room lookups. Deeplinks take one of two paths depending on whether the loop is
 * waiting in the lobby, and a flag toggled by app pause and resume decides whether incoming
 * deeplinks are handled at all. Login, logout and return-to-login events build a fresh auth scope
 * with a login controller and feed its result back into Process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Communicator.Core;
using Core;
using SOLMETOR.Arena;
using SOLMETOR.Areas.LobbyScreen;
using SOLMETOR.Areas.MachineScreen;
using SOLMETOR.Areas.MachineScreen.LevelUp;
using SOLMETOR.Areas.MachineScreen.UnlockGame;
using SOLMETOR.Areas.PaymentPage;
using SOLMETOR.Areas.RateUs;
using static SOLMETOR.Areas.Social.SocialEvents;
using SOLMETOR.Controllers.Events;
using SOLMETOR.Controllers.Game;
using SOLMETOR.Controllers.Machine;
using SOLMETOR.LobbyScreen;
using DynamicConfig;
using Evtero;
using Evtero.Components;
using Evtero.Ext;
using Evtero.Ext.Scene;
using Evtero.Scene;
using Evtero.Scene.V2;
using RemoteResources;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI.ViewContext;
using SF.Common.Utils;
using BRITEVEX.Arena;
using BRITEVEX.Arena.Arena;
using BRITEVEX.Arena.Arena.Arena;
using BRITEVEX.Arena.Init;
using BRITEVEX.Arena.Load;
using BRITEVEX.Arena.Login;
using BRITEVEX.Machines.Tournamania.Controllers;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.API.Model.PersonalOffers;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Shared.Deeplinking;
using BRITEVEX.Shared.Friends;
using BRITEVEX.Shared.LikeUs;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.RateUs;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using UI.Common;
using VDS.Core.Cooldown;

namespace SOLMETOR
{
    /// <summary>
    /// Root controller whose fields carry state across passes of the lobby/machine loop, such as
    /// the current child controller, the per-game scene holder and the deeplink gate. It stays
    /// subscribed to AppResumed for its whole lifetime.
    /// </summary>
    public class ClassicVegasSlotsRootController : RootController
    {
        /// <summary>
        /// Read-only helper over GameSession. Every query starts from GetGamesFromSession, so
        /// locked, unavailable or undownloaded games never become a start, switch or room target.
        /// It caches no list, so each call sees the session's current state.
        /// </summary>
        public class GamesManager
        {
            private readonly GameSession _gameSession;
            private readonly AppSettings _appSettings;
            private readonly ILifetimeScope _authScope;

            public GamesManager(GameSession gameSession, AppSettings appSettings, ILifetimeScope authScope)
            {
                _gameSession = gameSession;
                _appSettings = appSettings;
                _authScope = authScope;
            }

            /// <summary>
            /// Picks the machine to open straight after login, or -1 to stay in the lobby. On the
            /// first launch (LaunchCount 1) it returns the first playable game by room and
            /// position; if there is none, it falls through to the normal rule. Otherwise
            /// LastActiveGameId is returned only if that game is playable, so with playable games
            /// [10, 20] and a stored 30 the result is -1. In this file the value is set when a
            /// machine opens and reset to -1 when it returns.
            /// </summary>
            public int GetStartGameId()
            {
                var list = GetGamesFromSession();

                if (_appSettings.LaunchCount.Value == 1)
                {
                    var first = list.FirstOrDefault();
                    if (first != null)
                    {
                        return first.GameId;
                    }
                }

                // The level check is applied on top of the playable filter. A match that needs a
                // higher level than the user has also gives -1.
                if (list.FirstOrDefault(g => g.GameId == _appSettings.LastActiveGameId.Value && g.UnlockedFromLevel <= _gameSession.UserInfo.level) == null)
                {
                    return -1;
                }
                
                return _appSettings.LastActiveGameId.Value;
            }

            /// <summary>
            /// Returns the following playable game, wrapping to the first. With [10, 20, 30], the
            /// id 30 gives (2 + 1) % 3 = 0, which is 10. An id not in the list gives IndexOf -1, so
            /// index 0 and the first game. The list must not be empty, because the modulo is by its
            /// count.
            /// </summary>
            public int NextGameId(int gameId)
            {
                var list = GetGamesFromSession();
                // SingleOrDefault throws if the same id appears twice in the filtered list, so ids
                // are expected to be unique there.
                GameModel game = list.SingleOrDefault(x => x.GameId == gameId);
                int index = (list.IndexOf(game) + 1) % list.Count;
                return list[index].GameId;
            }

            /// <summary>
            /// Mirror of NextGameId; adding Count before the modulo keeps the index non-negative.
            /// With [10, 20, 30], the id 10 gives (0 - 1 + 3) % 3 = 2, which is 30. An id not in
            /// the list gives (-1 - 1 + 3) % 3 = 1, the second game.
            /// </summary>
            public int PrevGameId(int gameId)
            {
                var list = GetGamesFromSession();
                GameModel game = list.SingleOrDefault(x => x.GameId == gameId);
                int index = (list.IndexOf(game) - 1 + list.Count) % list.Count;
                return list[index].GameId;
            }

            /// <summary>
            /// Builds the ordered list of games the player can open now. A game passes if it is in
            /// GameModel.EmbeddedGameId, or if it needs no app update and its remote resource is
            /// downloaded with no pending update. In both cases it must also be unlocked, not
            /// coming soon, not in maintenance and supported by code. The resource manager is
            /// resolved from the auth scope on each call, so the list follows the current login's
            /// download state.
            /// </summary>
            public List<GameModel> GetGamesFromSession()
            {
                // need this method to filter out any disabled game (game without status, or game with update available)
                IRemoteResourceManager<int, RemoteResource> remoteResourceManager = 
                    _authScope.Resolve<IRemoteResourceManager<int, RemoteResource>>();

                // Sorting by room and then position happens before the filter. Where keeps that
                // order, and next/previous switching walks through it.
                return _gameSession.Games.All
                    .OrderBy((x) => x.Room).ThenBy((x) => x.Position).Where(x =>
                        ((!x.AppUpdateRequired
                         && remoteResourceManager.IsDownloaded(x.GameId, false)
                         && !remoteResourceManager.GetStatus(x.GameId, false).HasUpdate)
                     || Array.IndexOf(GameModel.EmbeddedGameId, x.GameId) != -1) 
                     && !x.IsLocked
                     && !x.IsComingSoon
                     && !x.IsMaintenance
                    && x.IsSupportedByCode).
                ToList();
            }

            /// <summary>
            /// Returns the first playable game of a room by position, or -1 when the room has none
            /// playable. The fast-switch NextRoom case relies on that -1 to fall back to the lobby.
            /// </summary>
            public int NextGameIdByRoom(int roomId)
            {
                var games = GetGamesFromSession().Where(x => x.Room == roomId).OrderBy(x => x.Position).ToList();
                if (games.Count > 0)
                {
                    return games.First().GameId;
                }

                return -1;
            }

            /// <summary>
            /// Returns the room of a playable game, or 0 when the id is not positive or the game is
            /// filtered out. Callers pass the result to room selection and ReinitLobby.
            /// </summary>
            public int GetRoomIdByGameId(int gameId)
            {
                if (gameId > 0)
                {
                    GameModel model = GetGamesFromSession().FirstOrDefault(x => x.GameId == gameId);
                    if (model != null)
                    {
                        return model.Room;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Prepared before each machine is built and cleared for the game being left, so loaded
        /// machine resources do not pile up across switches.
        /// </summary>
        private readonly MachineResourceFactoryCache _machineResourceFactoryCache;
        private readonly UIFactory _uiFactory;

        /// <summary>
        /// Used here only for its aspect ratio, which picks the reels-area scene file.
        /// </summary>
        private readonly MachineScreenController _msc;

        /// <summary>
        /// Resolved from the auth scope at the start of each Process and disposed in its finally
        /// block. Its view is attached to the per-game holder when a machine opens and extracted
        /// when the machine closes.
        /// </summary>
        private ITournamaniaPanelView _tournamania;

        private readonly AppEventAggregatorFactory _appEventAggregatorFactory;
        /// <summary>
        /// Supplies the resource types the LoadController must fetch.
        /// </summary>
        private readonly RemoteResourceTypeResolver _typeResolver;
        private readonly RoomFeaturePathHelper _roomFeaturePathHelper;
        /// <summary>
        /// Maps a game id to its room when loading the slot border.
        /// </summary>
        private readonly RemoteResourceTypeResolver _remoteResourceTypeResolver;
        
        /// <summary>
        /// First holds the controller from the load result, then the running GameController. The
        /// loop removes it when returning to the lobby and replaces it when a new machine starts.
        /// </summary>
        private ControllerBase _currentController;

        /// <summary>
        /// The lobby controller. ProcessDeeplinks also checks it to decide whether deeplinks can
        /// steer the lobby.
        /// </summary>
        private LobbyController _arenaController;
        /// <summary>
        /// Job of the last finished Process; it is discarded at the start of the next one.
        /// </summary>
        private LoadJob _loadJob;

        private readonly DeeplinkingService _deeplinkingService;
        private readonly RootEventAggregator _rootEventAggregator;
        private readonly InvisibleOverlayFactory _invisibleOverlayFactory;
        private readonly SF.Common.EventStreaming.IEventStreaming _eventStreaming;
        /// <summary>
        /// False until the first AppResumed has been reported, so the first resume is sent with
        /// false and later ones with true.
        /// </summary>
        private bool _isResumed = false;
        private IDisposable _appResumeWeakSubscribe;
        /// <summary>
        /// One-shot timer started on each resume while a machine is open. When it elapses, deeplink
        /// handling is switched off again.
        /// </summary>
        private GameTimer _pushNotificationTimer;
        private const int PushNotificationWaitTime = 2500;
        /// <summary>
        /// True while the loop awaits the lobby's selection. ProcessDeeplinks then dispatches
        /// events to the lobby instead of changing what the loop will open.
        /// </summary>
        private bool _waitingForLobbyResult;

        /// <summary>
        /// Id of the scene object holding all machine content, used to find and replace an earlier
        /// copy when Process runs again.
        /// </summary>
        private const string MachineScreenRootId = "MachineScreenRootId";
        /// <summary>
        /// Container for the per-game holder; it stays in the scene for the whole session.
        /// </summary>
        private SceneObject _dummyRoot;
        /// <summary>
        /// Per-game holder with the reels area, the slot border and, if enabled, the tournamania
        /// view. It is null whenever no machine content is attached.
        /// </summary>
        private SceneObject _dummyRemove;
        /// <summary>
        /// Recreated on each successful load and reused by every machine in that session. It is
        /// detached without disposal when returning to the lobby.
        /// </summary>
        private BottomPanel _bottomPanel;

        private TooltipNotificationController _tooltipNotificationController;
        
        /// <summary>
        /// Gate checked by OnDeeplinkAdded. It is true in the lobby and false once a machine
        /// starts, true again when the app pauses, and false again after the post-resume timer.
        /// </summary>
        private bool _isPushNotificationsActive = true;

        /// <summary>
        /// Stores dependencies, subscribes to app resume for analytics, and runs the init
        /// configurator last. The weak resume subscription is disposed in OnDispose.
        /// </summary>
        public ClassicVegasSlotsRootController(
            MachineResourceFactoryCache machineResourceFactoryCache,
            TelraniaSlotsGame game,
            ILifetimeScope rootScope,
            ControllerFactory controllerContext,
            IOverlayFactory loadingOverlayFactory,
            AppSettings appSettings,
            ViewContext.Factory viewContextFactory,
            UIFactory uiFactory,
            MachineScreenController msc,
            AppEventAggregatorFactory appEventAggregatorFactory,
            RemoteResourceTypeResolver typeResolver,
            RoomFeaturePathHelper roomFeaturePathHelper,
            RemoteResourceTypeResolver remoteResourceTypeResolver,
            ApplicationSettingsProvider applicationSettingsProvider,
            DeeplinkingService deeplinkingService,
            BRITEVEX.Arena.Load.InitConfigurator initialization, RootEventAggregator rootEventAggregator,
            InvisibleOverlayFactory invisibleOverlayFactory,
            SF.Common.EventStreaming.IEventStreaming eventStreaming)
            : base(game, rootScope, controllerContext, loadingOverlayFactory, appSettings, viewContextFactory,
                applicationSettingsProvider)
        {
            _machineResourceFactoryCache = machineResourceFactoryCache;
            _uiFactory = uiFactory;
            _msc = msc;
            _appEventAggregatorFactory = appEventAggregatorFactory;
            _typeResolver = typeResolver;
            _roomFeaturePathHelper = roomFeaturePathHelper;
            _remoteResourceTypeResolver = remoteResourceTypeResolver;
            _deeplinkingService = deeplinkingService;
            _rootEventAggregator = rootEventAggregator;
            _invisibleOverlayFactory = invisibleOverlayFactory;
            _eventStreaming = eventStreaming;
            _appResumeWeakSubscribe = _rootEventAggregator.AppResumed.WeakSubscribe(this, (o, v) =>
            {
              // Sends the current flag before setting it, so only the first resume reports false.
              _eventStreaming.SendEvent(new BRITEVEX.Shared.Analytics.EventStreaming.Events.AppResumedEvent(_isResumed));
              _isResumed = true;
            });

            initialization.Init();
        }

        /// <summary>
        /// Drops the constructor's resume subscription before the base disposes the rest.
        /// </summary>
        protected override void OnDispose()
        {
            _appResumeWeakSubscribe?.Dispose();
            base.OnDispose();
        }

        /// <summary>
        /// Hands auth-scope services to the root-scope event streaming initializer. Process calls
        /// this first because each login brings a new auth scope.
        /// </summary>
        private void ConfigureEventStreaming()
        {
            var initializer = _rootScope.Resolve<BRITEVEX.Shared.Analytics.EventStreaming.EventStreamingInitializer>();
            initializer.LoyaltyService = _authScope.Resolve<BRITEVEX.Shared.Loyalty.LoyaltyService>();
            initializer.GamerSettings = _authScope.Resolve<BRITEVEX.Shared.Settings.GamerSettings>();
        }

        /// <summary>
        /// Runs one logged-in session: it builds a LoadController on a new LoadJob, clears all
        /// child controllers, awaits loading and then runs the lobby/machine loop, which returns
        /// only on logout or GoToHellClub. Any exception, including the cancellation thrown when
        /// the lobby is stopped, is logged and sends the app back to login. The finally block
        /// disposes the tournamania panel and removes the deeplink handler, so runtime deeplinks
        /// are handled only while the loop runs.
        /// </summary>
        protected override async Task Process(BRITEVEX.Arena.Login.LoginController.Result result)
        {
            ConfigureEventStreaming();
            LoadJob job = _authScope.Resolve<LoadJob>();

            try
            {
                _tournamania = _authScope.Resolve<ITournamaniaPanelView>();
                // The previous session's job is discarded here; this session's job is stored only
                // after the loop has finished.
                _loadJob?.Discard();
                _loadJob = null;

                var loadBuilder = _controllerContext.CreateEx<BRITEVEX.Arena.Load.LoadController>(_authScope)
                    .Set<BRITEVEX.Arena.Load.LoadController>(
                        x =>
                        {
                            x.Job = job;
                        })
                    .Set<BRITEVEX.Arena.Load.LoadController>(x => { x.LoadTypes = _typeResolver.GetTypesForLoad().ToArray(); })
                    .WithCanvas(_rootScene);

                LoadController loader = loadBuilder.Build();

                ITournamaniaPanelView tourn = _tournamania;
                // The freshly resolved panel's view is taken out of any parent before the children
                // are cleared.
                tourn?.View?.ExtractedFromParent();

                // ToArray copies the children because RemoveController changes the collection
                // being iterated.
                if (Childs != null)
                {
                    foreach (var controller in Childs.ToArray())
                    {
                        RemoveController(controller);
                    }
                }
                AddController(loader);

                LoadResult loadResult = await loader.Result;

                Log.Info($"LoadController result {loadResult.Result}");

                // Awaits the whole lobby/machine loop, not just its setup.
                await ProcessLoadInternal(loadResult, job);
                _loadJob = job;
            }
            catch (Exception ex)
            {
                Log.Fatal("Error has been occured during loading", ex);
                ReturnToLogin();
            }
            finally
            {
                _tournamania?.Dispose();
                _tournamania = null;
                _deeplinkingService.DeeplinkAdded -= OnDeeplinkAdded;
            }
        }

        /// <summary>
        /// Sets up the lobby after a successful load and then runs the loop. Each pass shows the
        /// lobby when no game is queued, waits for a selection, builds the chosen GameController
        /// and acts on its result. The locals gameIdToStart, selectedRoomId, destination and
        /// offerShowTask carry one pass's outcome into the next; -1 in the ids means none. A result
        /// other than Success goes to OpenLoginAfterLoading instead.
        /// </summary>
        private async Task ProcessLoadInternal(LoadResult result, LoadJob job)
        {
            bool loginStart = true;
            int gameIdToStart = -1;

            ArenaDestination destination = ArenaDestination.Default;

            AuthAliveController arenaAuthController = null;

            int selectedRoomId = -1;
            // Cleared so that deeplinks processed during setup take the start path rather than
            // dispatching to a lobby that is not waiting yet.
            _waitingForLobbyResult = false;
            
            var cooldownSettings =
                _authScope.Resolve<CooldownSettings<VDS.Core.Cooldown.TriggerType>>();

            var btLobbyDestinationTrigger =
                _authScope.Resolve<BRITEVEX.Shared.Settings.UserSettingsProvider>();

            // Despite the name, it holds a game id: the machine last opened, used afterwards to
            // scroll the lobby back to it.
            int offerForRoomId = -1;
            
            var gameSession = _authScope.Resolve<BRITEVEX.Shared.Common.Model.GameSession>();

            // Shared by the loop, the level-up handler and every GameController of this session.
            var gamesManager = new GamesManager(gameSession, _appSettings, _authScope);

            if (result.Result == LoadingResult.Success)
            {
                _currentController = result.Controller;
                _bottomPanel?.ExtractedFromParent();
                _bottomPanel?.Dispose();
                // The previous session's panel is detached and disposed first, so only one bottom
                // panel exists per session.
                _bottomPanel = _uiFactory.CreateAndInitialize<BottomPanel>();

                gameIdToStart = gamesManager.GetStartGameId();
                offerForRoomId = gameIdToStart;

                selectedRoomId = -1;
                loginStart = true;
                destination = ArenaDestination.Default;

                // Machine canvas tagged with MachineScreenRootId. It holds the dummy root for
                // per-game holders and the machine root that GameController and RateUsController
                // use as their canvas.
                SceneObject parser = new SceneObject(_rootScene.Game) { Id = MachineScreenRootId };
                SceneObject canvas = parser;

                _dummyRoot = new SceneObject(canvas.Game);
                SceneObject machineRoot = new SceneObject(canvas.Game);

                canvas.AddChild(_dummyRoot);
                canvas.AddChild(machineRoot);

                // A canvas left from an earlier session has the same Id and is removed, so the
                // root scene holds only one machine canvas.
                SceneObject currenRoot = _rootScene.FindById<SceneObject>(MachineScreenRootId);
                if (currenRoot != null)
                {
                    _rootScene.RemoveChild(currenRoot);
                }

                _rootScene.AddChild(canvas);

                RoomSelector roomSelector = null;

                _tournamania.Init();

                GameController gameController = null;

                // The tooltip controller lives for the whole session; its LevelUp and FiveOfKind
                // notifications are cleared each time a machine returns.
                _tooltipNotificationController = _controllerContext
                    .CreateEx<TooltipNotificationController>(_authScope)
                    .Build();
                
                AddController(_tooltipNotificationController);
               
                
                // Built before the lobby, so the lobby and later each game controller can be
                // attached to it.
                arenaAuthController = await _controllerContext
                    .CreateEx<AuthAliveController>(_authScope)
                    .WithCanvas(_rootScene)
                    .BuildAsync();
                AddController(arenaAuthController);

                _arenaController = await _controllerContext
                    .CreateEx<LobbyController>(_authScope)
                    .Set<LobbyController>(x => x.LoadJob = job)
                    .Set<LobbyController>(x => x.IsLoginStart = loginStart)
                    .Set<LobbyController>(x => x.GameIdToStart = gameIdToStart)
                    .Set<LobbyController>(x=> x.OnBeforeTasks = () => 
                    {
                        LoadController l = _currentController as LoadController;
                        if (l != null)
                        {
                            RemoveController(l);
                            _currentController = null;
                        }
                    })
                    .WithCanvas(_rootScene)
                    .BuildAsync();

                AddController(_arenaController);

                arenaAuthController.LobbyController = _arenaController;

                await _arenaController.Started;

                // A stop requested while the lobby starts aborts setup; Process catches the
                // exception and returns to login.
                if (_arenaController.StopToken.IsCancellationRequested) throw new OperationCanceledException();

                await _arenaController.ShowGoldenSpinRecovery();

                // The lobby may choose its own start game. That choice replaces the computed one
                // only if it differs, is positive and the game is not locked.
                if (_arenaController.GameIdToStart != gameIdToStart && _arenaController.GameIdToStart > 0 &&
                    !gameSession.Games.GetById(_arenaController.GameIdToStart).IsLocked)
                {
                    gameIdToStart = _arenaController.GameIdToStart;
                }

                roomSelector = job.Top.RoomSelectorController.RoomSelector;
                SessionEventAggregator sessionAggregator = _authScope.Resolve<BRITEVEX.Shared.SessionEventAggregator>();

                // Levelup
                IDisposable levelUp = sessionAggregator.LevelUp.WeakSubscribe(this, async (c, v) =>
                {
                    await _arenaController.SyncGamesInfo();
                    int roomId = -1;
                    if (_arenaController.GameIdToStart > 0)
                    {
                        roomId = gamesManager.GetRoomIdByGameId(_arenaController.GameIdToStart);
                    }
                    else if (gameController != null && gameController.GameId > 0)
                    {
                        roomId = gamesManager.GetRoomIdByGameId(gameController.GameId);
                    }

                    _arenaController.ReinitLobby(gameSession.Games.All, roomId);
                });

                // On a full games update, the lobby is rebuilt from the synced list without a room
                // hint.
                IDisposable fullUpdate = sessionAggregator.UpdateGamesInfo.WeakSubscribe(this, async (c, v) =>
                {
                    await _arenaController.SyncGamesInfo();
                    _arenaController.ReinitLobby(gameSession.Games.All);
                });

                _arenaController.SelectRoomInRoomSelector(selectedRoomId);

                var promotionService = _authScope.Resolve<PromotionService>();
                promotionService.WatchPromotions();

                await _arenaController.CheckTutorialSharedData();

                int currentGameIdInTutorial = await _arenaController.GetTutorialRoomId();

                int tutorialRoomPosition = currentGameIdInTutorial;

                // A pending room tutorial or a just-received update reward overrides the
                // auto-start, so the first pass shows the lobby.
                if (tutorialRoomPosition != -1 || gameSession.UserInfo.RewardForUpdateStatus == RewardForUpdateStatus.Received)
                {
                    gameIdToStart = -1;
                }

                var rateUsService = _authScope.Resolve<IRateUsService>();
                rateUsService.StartGame();

                var likeUsService = _authScope.Resolve<ILikeUsService>();
                likeUsService.StartGame();

                // Removed again in Process's finally block.
                _deeplinkingService.DeeplinkAdded += OnDeeplinkAdded;

                // Starts already completed. A scroll result replaces it with the lobby navigation
                // task, which the next lobby pass awaits before its popups.
                Task offerShowTask = Task.FromResult(true);

                bool goToCasinoOnLogin = false;

                // Each pass ends by awaiting a machine's result; only a logout result or a
                // GoToHellClub selection breaks out.
                while (true)
                {
                    IDisposable overlay = null;

                    // gameController is null only on the first pass, because every pass that does
                    // not break assigns it. So goToCasinoOnLogin marks the pass right after login,
                    // which skips the return-to-lobby popups.
                    goToCasinoOnLogin = gameController == null;
                    gameController = null;

                    if (goToCasinoOnLogin)
                    {
                        await _arenaController.ShowTrsIntroduction();
                    }

                    _isPushNotificationsActive = true;


                    _waitingForLobbyResult = false;
                    // _waitingForLobbyResult is false here and the lobby exists, so deeplinks take
                    // the start path. That path may turn an unplayable machine into a scroll.
                    DeeplinkResult deeplinkResult = await ProcessDeeplinks(destination);
                    if (deeplinkResult.Type != DeeplinkResultType.NoResult)
                    {
                        // A deeplink overrides any pending room navigation. An opened machine
                        // becomes the next game, while either scroll result clears it so the lobby
                        // is shown.
                        selectedRoomId = -1;
                        if (deeplinkResult.Type == DeeplinkResultType.OpenMachine)
                        {
                            gameIdToStart = deeplinkResult.Value;
                        }
                        else if (deeplinkResult.Type == DeeplinkResultType.ScrollToCasino ||
                                 deeplinkResult.Type == DeeplinkResultType.ScrollToMachine)
                        {
                            gameIdToStart = -1;
                        }
                    }

                    // From here until a game starts, deeplinks arriving through OnDeeplinkAdded
                    // are dispatched to the waiting lobby.
                    _waitingForLobbyResult = true;


                    // Lobby pass, taken when nothing is queued to open, for example after
                    // back-to-lobby, a scroll result or a NextRoom switch into a room with no
                    // playable game.
                    if (gameIdToStart == -1)
                    {
                        _arenaController.BgSoundPlayer?.Resume();

                        if (_bottomPanel.Parent != null)
                        {
                            // WithoutDispose keeps the panel for the next machine.
                            Canvas.RemoveChild(_bottomPanel, ComponentRemoveMode.WithoutDispose);
                        }

                        _arenaController.GameIdToStart = gameIdToStart;
                        _arenaController.UpdateLobbyView();
                        _arenaController.ProcessTopPanelTooltip();
                        gameController?.HideSlotPanel();

                        // The controller is removed, but the field keeps pointing at it until the
                        // next machine replaces it. Its game's cached resources are freed.
                        if (_currentController != null)
                        {
                            RemoveController(_currentController);
                        }

                        GameController ctrl = _currentController as GameController;

                        if (ctrl != null)
                        {
                            _machineResourceFactoryCache.Clear(ctrl.GameId);
                        }

                        // Return-to-lobby work runs only on later passes; the first pass after
                        // login goes straight to the selection.
                        if (!goToCasinoOnLogin)
                        {
                            _arenaController.Show(BRITEVEX.Shared.API.Model.PersonalOffers.TriggerType.Default, destination);
                            // Waits for any scroll requested by the last machine result before
                            // showing recovery and popups.
                            await offerShowTask;

                            await _arenaController.ShowGoldenSpinRecovery();

                            // After a back-to-lobby trigger, piggy info, 3PO, rate-us and email
                            // reminder are tried in that order through CooldownHelper for the
                            // BackToLobby trigger, stopping at the first call that returns true.
                            // The TRS tutorial is attempted afterwards in any case.
                            if (destination == ArenaDestination.BackToLobbyTrigger)
                            {
                                await _arenaController.ShowSoftUpdatePopup();

                                bool isLikeUsShown = false;

                                isLikeUsShown =
                                    await CooldownHelper.Call(btLobbyDestinationTrigger,
                                        VDS.Core.Cooldown.TriggerType.BackToLobby,
                                        cooldownSettings[VDS.Core.Cooldown.TriggerType.BackToLobby],
                                        () => _arenaController.ProcessPiggyInfo());

                                if (!isLikeUsShown)
                                {
                                    isLikeUsShown =
                                        await CooldownHelper.Call(btLobbyDestinationTrigger,
                                            VDS.Core.Cooldown.TriggerType.BackToLobby,
                                            cooldownSettings[VDS.Core.Cooldown.TriggerType.BackToLobby],
                                            () => _arenaController.Process3PO());
                                }

                                if (!isLikeUsShown)
                                {
                                    isLikeUsShown =
                                        await CooldownHelper.Call(btLobbyDestinationTrigger,
                                            VDS.Core.Cooldown.TriggerType.BackToLobby,
                                            cooldownSettings[VDS.Core.Cooldown.TriggerType.BackToLobby],
                                            () => CheckRateUsState(rateUsService, machineRoot));
                                }

                                if (!isLikeUsShown)
                                {
                                    isLikeUsShown =
                                        await CooldownHelper.Call(btLobbyDestinationTrigger,
                                            VDS.Core.Cooldown.TriggerType.BackToLobby,
                                            cooldownSettings[VDS.Core.Cooldown.TriggerType.BackToLobby],
                                            () => _arenaController.ProcessEmailReminder(ArenaController.Source.EnterToLobby));
                                }

                                if (isLikeUsShown)
                                {
                                    Log.Info("Some BackToLobby feature has been shown");
                                }

                                await CooldownHelper.Call(btLobbyDestinationTrigger,
                                    VDS.Core.Cooldown.TriggerType.BackToLobby,
                                    cooldownSettings[VDS.Core.Cooldown.TriggerType.BackToLobby],
                                    () => _arenaController.ShowTrsTutorial());

                            }
                        }

                        // Set when a NextRoom switch found no playable game in the room, so the
                        // lobby opens at that room.
                        if (selectedRoomId >= 0)
                        {
                            _arenaController.NavigateToRoomBegin(selectedRoomId, true);
                        }

                        // The room tutorial is shown at most once per session; resetting to -1
                        // prevents repeats on later passes.
                        if (tutorialRoomPosition != -1)
                        {
                            await _arenaController.ShowRoomTutorial(
                                gameSession.IsFeatureEnabled(GameFeature.ShowRoomTutorialOnlyOnce),
                                tutorialRoomPosition);

                            tutorialRoomPosition = -1;
                        }

                        // Removes the previous machine's holder, after taking the tournamania view
                        // out of it.
                        if (_dummyRemove != null)
                        {
                            _tournamania.View.ExtractedFromParent();
                            _dummyRoot.RemoveChild(_dummyRemove);
                            _dummyRemove = null;
                        }

                        // Blocks until the player picks something in the lobby; GoToHellClub ends
                        // the loop and the session.
                        GameSelectResult select = await _arenaController.GameSelected;

                        if (select.Type == GameSelectResult.ActionType.GoToHellClub)
                        {
                            break;
                        }

                        gameIdToStart = select.GameId;
                        _arenaController.BgSoundPlayer?.Pause();

                        loginStart = false;
                    }

                    // An invisible overlay covers the switch. It is closed when the new machine
                    // raises OnBeforePreloaderComplete, or at the latest when the machine returns.
                    overlay = _invisibleOverlayFactory.Show(ViewContext);

                    await Task.Delay(100);
                   
                    // Deeplinks are ignored while a machine is open, except in the pause/resume
                    // window set up below.
                    _isPushNotificationsActive = false;
                    // Stored so GetStartGameId can reopen this machine on the next launch; it is
                    // reset to -1 when the machine returns.
                    _appSettings.LastActiveGameId.Value = gameIdToStart;

                    // Must run before the MachineResourceHolders lookup below, which indexes by
                    // this game id.
                    _machineResourceFactoryCache.Prepare(gameIdToStart);

                    // Each machine gets its own game scope. The previous scope is disposed only
                    // after the new controller has replaced the old one.
                    ILifetimeScope oldScope = _gameScope;
                    _gameScope = StartNewScope(GameScope.Game);

                    // With a single playable game, NextGameId returns the same id: [10] gives (0 +
                    // 1) % 1 = 0. Switching is then marked unavailable.
                    int nextGameId = gamesManager.NextGameId(gameIdToStart);
                    bool switchIsAvailable = nextGameId != gameIdToStart;

                    // Loads the reels area that matches the screen's aspect ratio from the game's
                    // slot resource map.
                    SceneObject game = _machineResourceFactoryCache.MachineResourceHolders[gameIdToStart].Map["slot"]
                        .Load<SceneObject>($"sceneReelsArea{_msc.GetAspectRatio()}.object");

                    // Drops a holder still attached after a fast switch, where the lobby pass that
                    // normally removes it was skipped.
                    if (_dummyRemove != null)
                    {
                        _dummyRoot.RemoveChild(_dummyRemove);
                        _dummyRemove = null;
                    }

                    _dummyRemove = new SceneObject(_dummyRoot.Game);
                    _dummyRemove.AddChild(game);

                    // The slot border comes from the game's room; the same object is also handed
                    // to the GameController as its background.
                    SceneObject bg =
                        _roomFeaturePathHelper.GetSceneObject(ResourceType.SlotBorder,
                            _remoteResourceTypeResolver.GetRoomIdForGameId(gameIdToStart), gameIdToStart);

                    _dummyRemove.AddChild(bg);

                    // The panel is blanked and its buttons disabled until the machine raises
                    // Started. Spin stays disabled even then, because startedAction enables only
                    // the info and bet buttons.
                    _bottomPanel.DataModel.Bet = string.Empty;
                    _bottomPanel.DataModel.Info = string.Empty;
                    _bottomPanel.DataModel.Win = string.Empty;

                    _bottomPanel.InfoBtn_Dis();
                    _bottomPanel.BetDecreaseBtn_Dis();
                    _bottomPanel.BetIncreaseBtn_Dis();
                    _bottomPanel.MaxBetBtn_Dis();
                    _bottomPanel.SpinBtn_Dis();

                    // Room-switch arrows are disabled during loading, using the legacy variant
                    // when casino rooms are off.
                    if (!gameSession.IsCasinoRoomsEnable())
                    {
                        roomSelector.Modes_MoreCasinosBtn_NextLegacy();
                        roomSelector.Modes_MoreCasinosBtn_NextBtn_DisLegacy();
                    }
                    else
                    {
                        roomSelector.Modes_MoreCasinosBtn_NextBtn_Dis();
                        roomSelector.Modes_MoreCasinosBtn_PrevBtn_Dis();
                    }


                    _dummyRoot.AddChild(_dummyRemove);

                    _tournamania.Reset();

                    // Runs when the machine reports Started: it re-enables info and bet buttons
                    // and triggers an offer. It is unsubscribed once the machine returns.
                    Action startedAction = async () =>
                    {
                        _bottomPanel.InfoBtn_Up();
                        _bottomPanel.BetDecreaseBtn_Up();
                        _bottomPanel.BetIncreaseBtn_Up();
                        _bottomPanel.MaxBetBtn_Up();
                        await _arenaController.TriggerOffer();
                    };

                    // Self-removing handler: it is declared first so the lambda can unsubscribe
                    // itself after closing the overlay once.
                    Action<GameController> q = null;
                    q = w =>
                    {
                        overlay?.Dispose();
                        overlay = null;
                        w.OnBeforePreloaderComplete -= q;
                    };

                    GameController oldGameController = gameController;
                    gameController = await _controllerContext.CreateEx<GameController>(_gameScope)
                        .WithCanvas(machineRoot)
                        .Set<GameController>((c) => c.Started += startedAction)
                        .Set<GameController>((c) => c.OnBeforePreloaderComplete += q)
                        .Set<GameController>(c => c.GameId = gameIdToStart)
                        .Set<GameController>(c => c.BottomPanel = _bottomPanel)
                        .Set<GameController>(c => c.TopPanel = job.Top)
                        .Set<GameController>(c => c.RoomSelector = roomSelector)
                        .Set<GameController>(c => c.GamesManager = gamesManager)
                        .Set<GameController>((c) => c.Bg = bg)
                        .Set<GameController>(c => c.SwitchGamesIsAvailable = switchIsAvailable)
                        .BuildAsync();

                    // Keeps the room selector on the opened machine's room while the lobby is
                    // hidden.
                    selectedRoomId = gamesManager.GetRoomIdByGameId(gameIdToStart);
                    _arenaController.SelectRoomInRoomSelector(selectedRoomId);
                    _arenaController.Hide();

                    // The tournamania view is attached to this machine's holder only when the
                    // feature is on.
                    if (gameSession.IsFeatureEnabled(GameFeature.Tournamania))
                    {
                        _dummyRemove.AddChild(_tournamania.View.ExtractedFromParent());
                    }

                    // Swaps the old controller for the new one before the old game scope is
                    // disposed.
                    RemoveAndAdd(_currentController, gameController);

                    arenaAuthController.GameController = gameController;

                    oldScope?.Dispose();

                    // Clears the old machine's cache unless the same game was reopened. A fast
                    // switch from 10 to 20 clears 10; reopening 10 keeps it.
                    var oldController = _currentController as GameController;
                    if (oldController != null && oldController.GameId != gameIdToStart)
                    {
                        _machineResourceFactoryCache.Clear(oldController.GameId);
                    }

                    _currentController = gameController;
                    offerForRoomId = gameIdToStart;
                    // Reset so that, unless the result sets them again, the next pass shows the
                    // lobby.
                    gameIdToStart = -1;
                    selectedRoomId = -1;

                    // While this machine runs, a pause re-enables deeplink handling and a resume
                    // starts the one-shot timer that disables it again. This gives deeplinks that
                    // come with a resume a short window. Both subscriptions are disposed when the
                    // machine returns.
                    IDisposable appResumeSubscription = _rootEventAggregator.AppResumed.WeakSubscribe(this, (o, v) =>
                    {
                        _pushNotificationTimer?.Stop();
                        _pushNotificationTimer = new GameTimer(PushNotificationWaitTime, GameTimer.TimerMode.Once);
                        _pushNotificationTimer.Elapsed += () =>
                        {
                            _isPushNotificationsActive = false;
                            _pushNotificationTimer = null;
                        };
                        _pushNotificationTimer.Start();
                    });

                    IDisposable appPausedSubscription = _rootEventAggregator.AppPaused.WeakSubscribe(this, (o, v) =>
                    {
                        _isPushNotificationsActive = true;
                    });

                    // Blocks until the machine ends; the type of the result decides the next pass.
                    var gameResult = await gameController.GameResult;

                    gameController.Started -= startedAction;
                    // Closes the overlay here if the preloader never completed.
                    overlay.DisposeIfNotNull();

                    appResumeSubscription.Dispose();
                    appPausedSubscription.Dispose();
                    
                    // Scrolls the lobby back to the machine just played, if the session still has
                    // that game.
                    if(gameSession.Games.GetById(offerForRoomId) != null)
                    {
                        _arenaController.NavigateToMachine(offerForRoomId, false);
                    }

                    _appSettings.LastActiveGameId.Value = -1;

                    _tooltipNotificationController.Clear(NotificationType.LevelUp, NotificationType.FiveOfKind);
                    roomSelector.NextCommand = null;
                    roomSelector.PrevCommand = null;

                    // Only a back-to-lobby result changes the destination; all others use Default.
                    // An unmatched result type leaves gameIdToStart at -1 and goes to the lobby.
                    destination = ArenaDestination.Default;
                    GameController.LogoutGameResult logout = gameResult as GameController.LogoutGameResult;
                    GameController.BackToArenaResult backToLobby = gameResult as GameController.BackToArenaResult;
                    GameController.SwitchToGameResult switchToGame = gameResult as GameController.SwitchToGameResult;
                    GameController.FastSwitchToGameResult fastSwitchToGame = gameResult as GameController.FastSwitchToGameResult;
                    GameController.ScrollToRoomResult scrollToRoom = gameResult as GameController.ScrollToRoomResult;
                    GameController.ScrollToGameResult scrollToGame = gameResult as GameController.ScrollToGameResult;

                    // Logout leaves the loop; Process's finally block then disposes the panel.
                    if(logout != null)
                    {
                        _tournamania.View.ExtractedFromParent();
                        break;
                    }
                    else if (backToLobby != null)
                    {
                        // Back to lobby: the destination drives the return popups and the holder
                        // is removed now. Like-us runs only when rate-us did not open with a
                        // coupon.
                        destination = backToLobby.Destination;
                        _tournamania.View.ExtractedFromParent();
                        _dummyRoot.RemoveChild(_dummyRemove);
                        _dummyRemove = null;
                        RateUsReason reason = await rateUsService.BackToLobby();

                        if (RateUsReason.RateUsOpenedWithCoupon != reason)
                        {
                            await likeUsService.BackToLobby();
                        }
                    }
                    else if (fastSwitchToGame != null)
                    {
                        int gameId = gameController.GameId;
                        // Next and Previous wrap over the playable list. NextRoom records the room
                        // so that, if it has no playable game (-1), the lobby opens at that room.
                        // Any value other than Next or NextRoom is treated as Previous.
                        switch (fastSwitchToGame.FastSwitchGameEvent.SwitchTypeVal)
                        {
                            case SOLMETOR.Controllers.Game.ProcessFastSwitchGameEvent.SwitchType.Next:
                                gameIdToStart = gamesManager.NextGameId(gameId);
                                break;
                            case SOLMETOR.Controllers.Game.ProcessFastSwitchGameEvent.SwitchType.NextRoom:
                                selectedRoomId = fastSwitchToGame.FastSwitchGameEvent.SelectGameParameter;
                                gameIdToStart = gamesManager.NextGameIdByRoom(fastSwitchToGame.FastSwitchGameEvent.SelectGameParameter);

                                // When the session has no game with this id, for example after
                                // NextGameIdByRoom returned -1, the tournamania view is detached
                                // before the lobby pass.
                                if (gameSession.Games.GetById(gameIdToStart) == null)
                                {
                                    _tournamania.View.ExtractedFromParent();
                                }
                                break;
                            default: //.Previous
                                gameIdToStart = gamesManager.PrevGameId(gameId);
                                break;
                        }
                    }
                    else if(switchToGame != null)
                    {
                        // The requested game opens directly on the next pass.
                        gameIdToStart = switchToGame.GameId.GameId;
                        if (gameSession.Games.GetById(gameIdToStart) == null)
                        {
                            _tournamania.View.ExtractedFromParent();
                        }
                    } else if (scrollToRoom != null)
                    {
                        // Scroll results go through the lobby: the navigation task is kept in
                        // offerShowTask and awaited in the next lobby pass.
                        _tournamania.View.ExtractedFromParent();
                        offerShowTask = _arenaController.NavigateToRoom(scrollToRoom.Game.Room, true);
                    } else if (scrollToGame != null)
                    {
                        _tournamania.View.ExtractedFromParent();
                        offerShowTask = _arenaController.NavigateToRoomMachine(scrollToGame.Game.GameId, true);
                    }

                }

                // The loop has finished, so the session-level subscriptions end here.
                levelUp?.Dispose();
                fullUpdate?.Dispose();
                
            }
            else
            {
                await OpenLoginAfterLoading(result);
            }
        }

        /// <summary>
        /// Runs the rate-us flow on the machine canvas and reports true for any result other than
        /// None, which stops the back-to-lobby popup chain.
        /// </summary>
        private async Task<bool> CheckRateUsState(IRateUsService rateUsService, SceneObject machineRoot)
        {
            var rateUsController = await _controllerContext.CreateEx<RateUsController>(_authScope)
                .WithContext(ViewContext)
                .WithCanvas(machineRoot)
                .BuildAsync();

            AddController(rateUsController);

            RateUsResult result = await rateUsController.Result;

            RemoveController(rateUsController);

            return result != RateUsResult.None;
        }

        /// <summary>
        /// Handles deeplinks that arrive while the app runs. The work is marshalled to the game
        /// thread and skipped whenever _isPushNotificationsActive is off. After processing, an
        /// email permission popup is shown if the email reminder service asks for it after a
        /// coupon.
        /// </summary>
        private void OnDeeplinkAdded()
        {
            Game.Platform.GameThreadEnvironment.MarshalAsync(async () =>
            {
                if (!_isPushNotificationsActive)
                {
                    return;
                }

                await ProcessDeeplinks();

                if (await _authScope.Resolve<EmailReminderService>().ShouldShowAterCoupon())
                {
                    var permissionController = await _controllerContext.CreateEx<AquirePermissionController>(_authScope)
                        .WithContext(ViewContext)
                        .WithCanvas(Canvas)
                        .Set<AquirePermissionController>(c => c.PopupMode = AquireFriendPermissionPopupMode.Email)
                        .BuildAsync();

                    AddController(permissionController);

                    await permissionController.Result;
                }
            });
        }

        /// <summary>
        /// Used while the lobby awaits a selection: the deeplink becomes diving events for the
        /// children instead of changing loop state, and the result is returned unchanged. A
        /// playable machine opens through a switch event, and an unplayable one is scrolled to. A
        /// casino is scrolled to through its first game, and the payment page opens directly.
        /// Unknown ids do nothing.
        /// </summary>
        private async Task<DeeplinkResult> ProcessDeeplinkOpeningDuringLobbyWait(DeeplinkResult result)
        {
            GameSession gameSession = _authScope.Resolve<BRITEVEX.Shared.Common.Model.GameSession>();

            if (result.Type == DeeplinkResultType.OpenMachine)
            {
                var gamesManager = new GamesManager(gameSession, _appSettings, _authScope);
                var games = gamesManager.GetGamesFromSession();
                var foundGame = gameSession.Games.GetById(result.Value);

                if (foundGame != null)
                {
                    if (games.Contains(foundGame))
                    {
                        // simply open this game
                        DispatchDivingEvent(new BRITEVEX.Shared.Navigation.Events.SwitchGameEvent(foundGame, -1L));
                    }
                    else
                    {
                        // first scroll to games's room, then open game 
                        DispatchDivingEvent(new BRITEVEX.Machines.Controllers.Events.ScrollToGameEvent(foundGame));
                    }
                }
            }
            else if (result.Type == DeeplinkResultType.ScrollToMachine)
            {
                GameModel foundGame = gameSession.Games.GetById(result.Value);

                if (foundGame != null)
                {
                    DispatchDivingEvent(new BRITEVEX.Machines.Controllers.Events.ScrollToGameEvent(foundGame));
                }
            }
            else if (result.Type == DeeplinkResultType.ScrollToCasino)
            {
                var games = gameSession.Games.AllGamesInRoom(result.Value);

                if (games.Length > 0)
                {
                    DispatchDivingEvent(new BRITEVEX.Machines.Controllers.Events.ScrollToRoomEvent(games[0]));
                }
            }
            else if (result.Type == DeeplinkResultType.OpenPaymentPage)
            {
                await _authScope.Resolve<OpenPaymentPageCommand>().Execute(this,
                    TransactionSourceType.BackToAppDeeplink,
                    StopToken);
            }

            return result;
        }

        /// <summary>
        /// Used during loop setup and at the top of each pass: it scrolls the lobby directly and
        /// may rewrite the result. A machine that exists but is not playable becomes
        /// ScrollToMachine, so the loop clears gameIdToStart and shows the lobby at that machine. A
        /// playable one stays OpenMachine, and an id unknown to the session is returned unchanged.
        /// </summary>
        private async Task<DeeplinkResult> ProcessDeeplinkOpeningOnStart(DeeplinkResult result)
        {
            GameSession gameSession = _authScope.Resolve<BRITEVEX.Shared.Common.Model.GameSession>();

            if (result.Type == DeeplinkResultType.OpenMachine)
            {
                var gamesManager = new GamesManager(gameSession, _appSettings, _authScope);
                var games = gamesManager.GetGamesFromSession();
                var foundGame = gameSession.Games.GetById(result.Value);

                if (foundGame != null)
                {
                    if (games.Contains(foundGame))
                    {
                        // simply open this game
                        result = new DeeplinkResult()
                        {
                            Type = DeeplinkResultType.OpenMachine,
                            Value = result.Value
                        };
                    }
                    else
                    {
                        // first scroll to games's room, then open game 
                        _arenaController.NavigateToMachine(result.Value, false);
                        result = new DeeplinkResult()
                        {
                            Type = DeeplinkResultType.ScrollToMachine,
                            Value = result.Value
                        };
                    }
                }
            }
            else if (result.Type == DeeplinkResultType.ScrollToMachine)
            {
                _arenaController.NavigateToMachine(result.Value, false);
            }
            else if (result.Type == DeeplinkResultType.ScrollToCasino)
            {
                _arenaController.NavigateToRoomBegin(result.Value, false);
            }
            else if (result.Type == DeeplinkResultType.OpenPaymentPage)
            {
                await _authScope.Resolve<OpenPaymentPageCommand>().Execute(this,
                    TransactionSourceType.BackToAppDeeplink,
                    StopToken);
            }

            return result;
        }
        
        /// <summary>
        /// Overload for deeplinks arriving at runtime; they are treated as a back-to-lobby trigger.
        /// </summary>
        private Task<DeeplinkResult> ProcessDeeplinks()
        {
            return ProcessDeeplinks(ArenaDestination.BackToLobbyTrigger);
        }

        /// <summary>
        /// Runs the deeplink command, then picks the path by state. A waiting lobby takes the
        /// dispatch path, an existing lobby the start path, and before the lobby exists the raw
        /// result is returned.
        /// </summary>
        private async Task<DeeplinkResult> ProcessDeeplinks(ArenaDestination backToLobbyDestination)
        {
            var result = await _authScope.Resolve<ProcessDeeplinksCommand>().Execute(this, backToLobbyDestination);

            if (_waitingForLobbyResult)
            {
                return await ProcessDeeplinkOpeningDuringLobbyWait(result);
            }

            if (_arenaController != null)
            {
                return await ProcessDeeplinkOpeningOnStart(result);
            }

            return result;
        }

        /// <summary>
        /// Bubbling events are resent down to the children as diving events, and login and logout
        /// events start the matching flows. Checks run in order and the first match returns true;
        /// other events go to the base.
        /// </summary>
        protected override bool HandleEvent(global::Core.Controllers.Infra.Events.IEvent e)
        {
            if (e is BubblingEvent)
            {
                DispatchDivingEvent(new DivingEvent(((BubblingEvent)e).Event));
                return true;
            }
            else if (e is BRITEVEX.Shared.Navigation.Events.LoginEvent)
            {
                Login();
                return true;
            }

            if (e.InCaseOf((LogoutFromSlotGame x) => LogoutFromSettings())) return true;
            if (e.InCaseOf((Logout x) => LogoutFromSettings())) return true;
            if (e.InCaseOf((Login x) => Login())) return true;
            if (e.InCaseOf((ReturnToLogin x) => ReturnToLogin())) return true;

            return base.HandleEvent(e);
        }

        /// <summary>
        /// async void so HandleEvent can call it without awaiting; RunSafe wraps the body. A new
        /// auth scope and login controller are built first. Then all children are removed, the
        /// scope is swapped and the old one disposed, and the login result starts a new Process.
        /// </summary>
        private async void ReturnToLogin()
        {
            await RunSafe(async () =>
            {
                ILifetimeScope scope = StartNewScope(GameScope.Auth);
                ILifetimeScope prevScope = _authScope;

                LoginController controller = await _controllerContext.CreateEx<LoginController>(scope)
                    .WithCanvas(_rootScene).BuildAsync();

                foreach (var child in Childs.ToArray())
                {
                    RemoveController(child);
                }

                _authScope = scope;
                prevScope.Dispose();

                AddController(controller);

                LoginController.Result logoutResult = await controller.LoginResult;

                await Process(logoutResult);
            });
        }

       
        /// <summary>
        /// Shows the loading overlay while logging out. A user whose last login type was FBLogin is
        /// set to Guest and logged out first, then SettingsLoginController asks for a new login.
        /// Only a result with a session replaces the children and the auth scope. A non-null result
        /// without a session discards the new scope and returns to login. The overlay is closed
        /// before Process runs.
        /// </summary>
        private async Task LogoutInternal()
        {
            LoginController.Result result;

            using (IDisposable overlay = _loadingOverlayFactory.Show(ViewContext))
            {
                var wasLogined = ((LoginMode)_appSettings.LastLoginType == LoginMode.FBLogin);

                ILifetimeScope scope = StartNewScope(GameScope.Auth);
                ILifetimeScope prevScope = _authScope;

                if (wasLogined)
                {
                    _appSettings.LastLoginType.Value = LoginMode.Guest;
                    await Logout();
                }

                var controller = await _controllerContext.CreateEx<SOLMETOR.Areas.MachineScreen.Login.SettingsLoginController>(scope)
                    .Set<SOLMETOR.Areas.MachineScreen.Login.SettingsLoginController>(c => c.WasLogined = wasLogined)
                    .WithCanvas(_rootScene).BuildAsync();

                AddController(controller);

                result = await controller.LoginResult;

                RemoveController(controller);
                
                if (result?.Session != null)
                {
                    _tournamania?.View?.ExtractedFromParent();
                    foreach (var child in Childs.ToArray())
                    {
                        RemoveController(child);
                    }

                    _authScope = scope;
                    prevScope.Dispose();

                    // Detaches the machine holder only if it is still attached to the dummy root.
                    if (_dummyRoot != null && _dummyRemove != null && _dummyRemove.Parent == _dummyRoot)
                    {
                        _dummyRoot.RemoveChild(_dummyRemove);
                    }
                }
                else
                {
                    if (result != null)
                    {
                        scope.Dispose();
                        ReturnToLogin();
                        return;
                    }

                    scope.Dispose();
                }
            }

            await Process(result);
        }

        /// <summary>
        /// Like LogoutInternal but without logging out first. A result with a session swaps the
        /// auth scope and restarts Process. Otherwise the new scope is disposed, the result is
        /// nulled and the current session keeps running untouched.
        /// </summary>
        private async Task ProcessLoginInternal()
        {
            LoginController.Result result;

            using (IDisposable overlay = _loadingOverlayFactory.Show(ViewContext))
            {
                ILifetimeScope scope = StartNewScope(GameScope.Auth);
                ILifetimeScope prevScope = _authScope;

                var controller = await _controllerContext.CreateEx<SOLMETOR.Areas.MachineScreen.Login.SettingsLoginController>(scope)
                    .WithCanvas(_rootScene).BuildAsync();

                AddController(controller);

                result = await controller.LoginResult;

                RemoveController(controller);
                
                if (result?.Session != null)
                {
                    _tournamania?.View?.ExtractedFromParent();
                    foreach (var child in Childs.ToArray())
                    {
                        RemoveController(child);
                    }

                    _authScope = scope;
                    prevScope.Dispose();
                }
                else
                {
                    result = null;
                    scope.Dispose();
                }
            }

            if (result != null)
            {
                await Process(result);
            }
        }

        /// <summary>
        /// async void wrapper so HandleEvent can start the login flow synchronously; RunSafe runs
        /// the async work.
        /// </summary>
        private async void Login()
        {
            await RunSafe(ProcessLoginInternal);
        }

        /// <summary>
        /// Logout counterpart of Login, started the same way.
        /// </summary>
        private async void LogoutFromSettings()
        {
            await RunSafe(LogoutInternal);
        }
    }
}
