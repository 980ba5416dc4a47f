/*
 * Runs the loading phase that comes before the lobby. OnInitialize shows the splash and builds the
 * loading screen and view context, then releases a completion source. OnStart waits on that source
 * before it shows the screen and runs InitializeAsync. InitializeAsync wires a task graph in which
 * each node names its inputs by the types other nodes return, so requests for user info, features,
 * games, promotions and messages fan out, and the nodes that store them in the shared GameSession
 * run once their inputs exist. Most helpers wrap one API call and turn a failure into an empty
 * result, so one missing list does not stop loading. Exceptions that still escape are mapped by
 * OnStart to a LoadingResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static BRITEVEX.Arena.Load.AdxService;
using Communicator.Core;
using Core;
using InAppPurchases;
using Evtero;
using Evtero.Components;
using Evtero.Scene;
using Evtero.Scene.V2;
using RemoteResources;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.EventStreaming;
using SF.Common.Env;
using SF.Common.Resources;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using SF.Common.Utils;
using Core.Utils;
using Core.Utils.TasksGraph;
using BRITEVEX.Arena.Game;
using BRITEVEX.Arena.Login;
using BRITEVEX.Arena.Login.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.AppsFlyer;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.Lobby.Banner;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.Assets;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Notifications;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.PersonalOffers.Service;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using XLog;

namespace BRITEVEX.Arena.Load
{
    /// <summary>
    /// The controller's result is a LoadResult that pairs this controller with the LoadingResult
    /// reached in OnStart.
    /// </summary>
    public class LoadController : ControllerWithResultBase<LoadResult>
    {
        /// <summary>
        /// Marker returned by InitPersonalOffersFunction; Init Golden Bonus Recovery depends on
        /// this type, so the recovery check runs only after personal offers were initialized.
        /// </summary>
        internal class InitPersonalOffersServiceResult { }

        private static readonly Logger Log = LogManager.Default.GetLogger(typeof(LoadController).Name);

        /// <summary>
        /// Matched against the social profile's LikedPages in UpdateUserInfo, so the server is told
        /// whether the player likes this page id.
        /// </summary>
        private const string RenvatraPageId = "YOUR_FACEBOOK_PAGE_ID";

        readonly Evtero.Game _game;
        readonly LobbyApi _lobbyApi;
        readonly Shared.API.Bonus.BonusApi _bonusApi;
        readonly GamerSettings _gamerSettings;
        readonly GameSession _gameSession;
        readonly ILoadingUI _uiFactory;
        readonly IOverlayFactory _overlayFactory;
        readonly IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;
        readonly IRemoteResourceProvider<int, RemoteResource> _remoteResourceProvider;
        readonly GamesRepository.Factory _gamesRepositoryFact;
        readonly ExecutionStrategies _executionStrategies;
        readonly RenvatraAnalytics _analytics;
        readonly IPaymentService<PaymentExtra> _paymentService;
        readonly ViewContext.Factory _viewContextFactory;
        readonly LocalNotificationsScheduler _localNotificationsScheduler;
        readonly Lazy<Session> _adxServiceLazy;
        readonly Lazy<AdxService.Root> _adxServiceRootLazy;
        readonly PersonalOffersService _personalOffersService;
        readonly TrsService _trsService;
        readonly WelcomeScreenSettings _welcomeScreenSettings;
        readonly Lazy<INotificationService> _notificationServiceLazy;
        readonly LoyaltyService _loyaltyService;
        readonly IApplicationMarketplace _applicationMarketplace;
        readonly IAppsFlyer _appsFlyer;
        readonly CommandFactory _commandFactory;
        readonly BannerService _bannerService;
        readonly IPiggyUpdater _piggyUpdater;
        readonly IGraphBuilderExtender _graphBuilderExtender;
        readonly IEventStreaming _eventStreaming;
        readonly ICustomSoundModel<LobbySound> _lobbyCustomSoundModel;

        /// <summary>
        /// Created in OnInitialize; OnStart adds it to the canvas only after _loadCustomSplashTask
        /// completes, OnStop removes it and OnDispose disposes it.
        /// </summary>
        LoadingScreenContract _loadingScreen;
        /// <summary>
        /// Recreated on each InitializeAsync call before any graph node runs; nodes set milestone
        /// progress values, LoadExtResourcesInternal counts downloaded packages, and every report
        /// is forwarded to the loading screen.
        /// </summary>
        ProgressCounter _progressCounter;
        /// <summary>
        /// Completed at the end of OnInitialize; both lifecycle handlers are async void, so OnStart
        /// awaits this to be sure the loading screen and view context exist before it touches the
        /// canvas.
        /// </summary>
        private TaskCompletionSource<bool> _loadCustomSplashTask;

        /// <summary>
        /// Time budget for one pass over LoadTypes; each package request gets what is left of it,
        /// but never less than BundleDownloadTimeOutInSeconds.
        /// </summary>
        double ResourceDownloadTimeOutInSeconds = 30;
        double BundleDownloadTimeOutInSeconds = 10;

        /// <summary>
        /// Must be set before start: InitializeAsync calls Job.Load before building the graph,
        /// awaits it after the graph finishes, and discards it when loading throws.
        /// </summary>
        public ILoadJob Job { get; set; }
        /// <summary>
        /// Scene types whose content packages are requested one after another; null or empty skips
        /// all downloads and yields an assets response marked not ready.
        /// </summary>
        public Type[] LoadTypes { get; set; }

        /// <summary>
        /// Only stores the injected services; no loading work happens until OnInitialize and
        /// OnStart.
        /// </summary>
        public LoadController(
            Evtero.Game game,
            LobbyApi lobbyApi,
            Shared.API.Bonus.BonusApi bonusApi,
            GamerSettings gamerSettings,
            GameSession gameSession,
            ILoadingUI uiFactory,
            IOverlayFactory overlayFactory,
            IRemoteResourceManager<int, RemoteResource> remoteResourceManager,
            IRemoteResourceProvider<int, RemoteResource> remoteResourceProvider,
            GamesRepository.Factory gamesRepositoryFact,
            ExecutionStrategies executionStrategies,
            RenvatraAnalytics analytics,
            IPaymentService<PaymentExtra> paymentService,
            NetworkConnectionMonitor networkConnectionMonitor,
            PaymentRecoverMonitor paymentRecoverMonitor,
            LocalNotificationsScheduler scheduler,
            ViewContext.Factory viewContextFactory,
            LocalNotificationsScheduler localNotificationsScheduler,
            TrsService trsService,
            WelcomeScreenSettings welcomeScreenSettings,
            Lazy<Session> adxServiceLazy,
            Lazy<AdxService.Root> adxServiceRootLazy,
            PersonalOffersService personalOffersService,
            Lazy<INotificationService> notificationServiceLazy,
            LoyaltyService loyaltyService,
            IApplicationMarketplace applicationMarketplace,
            IAppsFlyer appsFlyer,
            CommandFactory commandFactory,
            BannerService bannerService,
            IPiggyUpdater piggyUpdater,
            IGraphBuilderExtender graphBuilderExtender,
            IEventStreaming eventStreaming,
            ICustomSoundModel<LobbySound> lobbyCustomSoundModel)
        {
            _game = game;
            _lobbyApi = lobbyApi;
            _bonusApi = bonusApi;
            _gamerSettings = gamerSettings;
            _gameSession = gameSession;
            _uiFactory = uiFactory;
            _overlayFactory = overlayFactory;
            _remoteResourceProvider = remoteResourceProvider;
            _remoteResourceManager = remoteResourceManager;
            _gamesRepositoryFact = gamesRepositoryFact;
            _executionStrategies = executionStrategies;
            _analytics = analytics;
            _paymentService = paymentService;
            _viewContextFactory = viewContextFactory;
            _localNotificationsScheduler = localNotificationsScheduler;
            _adxServiceLazy = adxServiceLazy;
            _adxServiceRootLazy = adxServiceRootLazy;
            _personalOffersService = personalOffersService;
            _trsService = trsService;
            _welcomeScreenSettings = welcomeScreenSettings;
            _notificationServiceLazy = notificationServiceLazy;
            _loyaltyService = loyaltyService;
            _applicationMarketplace = applicationMarketplace;
            _appsFlyer = appsFlyer;
            _commandFactory = commandFactory;
            _bannerService = bannerService;
            _piggyUpdater = piggyUpdater;
            _graphBuilderExtender = graphBuilderExtender;
            _eventStreaming = eventStreaming;
            _lobbyCustomSoundModel = lobbyCustomSoundModel;
        }

        /// <summary>
        /// Shows the splash only when the game is a TelraniaSlotsGame, then awaits creation of the
        /// loading screen; the view context is built on that screen, so it cannot be made earlier.
        /// </summary>
        protected override async void OnInitialize()
        {
            (_game as TelraniaSlotsGame)?.ShowSplash();

            // Created before the first await so the field is already set when OnStart begins
            // waiting on it.
            _loadCustomSplashTask = new TaskCompletionSource<bool>();

            _loadingScreen = await _uiFactory.CreateAndInitializeLoadingScreen();

            // Applies the saved sound setting at once: volume 1 when sounds are enabled, 0
            // otherwise.
            _game.Platform.AudioDevice.MasteringVoice.Volume = _gamerSettings.SoundsEnabled.Value ? 1 : 0;

            ViewContext = _viewContextFactory(_loadingScreen, "");

            // Unblocks OnStart, which is waiting on this task before it adds the loading screen.
            _loadCustomSplashTask.SetResult(true);
        }

        /// <summary>
        /// Waits for OnInitialize to finish, then runs the whole load inside a chain of exception
        /// strategies and completes the controller with the resulting LoadingResult.
        /// </summary>
        protected override async void OnStart()
        {
            await _loadCustomSplashTask.Task;

            // If a stop was requested while the loading screen was being built, the graph never
            // starts and the result is UnknownError.
            if (StopToken.IsCancellationRequested == false)
            {
                Canvas.AddChild(_loadingScreen);

                // Each strategy wraps the load and turns one kind of failure into a LoadingResult:
                // bad or missing responses and resource errors give ConnectionError, low disk
                // space gives RemoteResourceError, a forced update first runs
                // OnForceUpdateRequired and then gives ConnectionError, recoverable errors give
                // UnknownError, and any other exception is logged and gives UnknownError.
                var loadingResult = await Exec.AsyncBlock(async () =>
                {
                    await InitializeAsync();
                    return LoadingResult.Success;
                })
                 .With(func => _executionStrategies.IgnoreException<BadResponseException, LoadingResult>(func, LoadingResult.ConnectionError))
                 .With(func => _executionStrategies.IgnoreException<NoResponseException, LoadingResult>(func, LoadingResult.ConnectionError))
                 .With(func => _executionStrategies.IgnoreException<ResourceException, LoadingResult>(func, LoadingResult.ConnectionError))
                 .With(func => _executionStrategies.IgnoreException<RemoteResourceLowDiskSpaceException, LoadingResult>(func, LoadingResult.RemoteResourceError))
                 .With(func => _executionStrategies.ExecuteOnException<ForceUpdateException, LoadingResult>(func, OnForceUpdateRequired, null, LoadingResult.ConnectionError))
                 .With(func => _executionStrategies.ReturnOnRecoverableException(func, LoadingResult.UnknownError))
                 .With(func => _executionStrategies.ExecuteOnException<Exception, LoadingResult>(func, () =>
                 {
                     return Task.Run(() =>
                     {
                         return;
                     });
                 }, (exception) =>
                 {
                     Log.Error("Loading exception occured", exception);
                     return true;
                 }, LoadingResult.UnknownError))
                 .Build();
                // Success is reached only when InitializeAsync, including the graph and the Job,
                // finishes without throwing.
                Complete(new LoadResult(this, loadingResult));
            }
            else
            {
                Complete(new LoadResult(this, LoadingResult.UnknownError));
            }
        }

        /// <summary>
        /// Supplies the AssetsRemoteResponse that the games and progressives nodes wait for, so
        /// those nodes still run when there is nothing to download; Ready is true only after every
        /// package loaded.
        /// </summary>
        async Task<AssetsRemoteResponse> LoadLobbyResources()
        {
            if (LoadTypes == null || LoadTypes.Length == 0) return new AssetsRemoteResponse { Ready = false };

            // Five is the retry allowance; the pass count this gives is traced in
            // LoadExtResourcesInternal.
            await LoadExtResourcesInternal(LoadTypes, 5);

            return new AssetsRemoteResponse { Ready = true };
        }

        /// <summary>
        /// Requests each type's content package in order and retries the whole list on
        /// NoResponseException. With attempts = 5 the counter goes 0 to 6 over six failed passes,
        /// and the seventh failure finds 6 &gt; 5 and rethrows, so up to seven passes are made.
        /// </summary>
        private async Task LoadExtResourcesInternal(Type[] loadTypes, int attempts)
        {
            int attemptsCount = 0;
            bool loadExtCompleted = false;
            do
            {
                try
                {
                    // Every pass starts again from the first type, so the resource progress goes
                    // back to zero out of loadTypes.Length.
                    _progressCounter.ResourceValue = 0;
                    _progressCounter.MaxResourceValue = loadTypes.Length;

                    // Elapsed time is measured from the start of the current pass, not from the
                    // first attempt.
                    DateTime startTime = DateTime.Now;

                    foreach (var type in loadTypes)
                    {
                        double loadingTime = (DateTime.Now - startTime).TotalSeconds;
                        var catalog = SceneFactory.ResolveContentManager(type);
                        var command = _commandFactory.Get<RequestPackageCommand>();
                        // The timeout is the remaining budget with a floor: after 5 s of a pass a
                        // package gets 30 - 5 = 25 s, and after 25 s it gets Max(5, 10) = 10 s.
                        var result = await
                            command
                            .For(catalog)
                            .Execute(StopToken, TimeSpan.FromSeconds(Math.Max(ResourceDownloadTimeOutInSeconds - loadingTime, BundleDownloadTimeOutInSeconds)));

                        if(!result)
                        {
                            // A low-disk error is rethrown as it is rather than replaced by
                            // NoResponseException, so OnStart can report RemoteResourceError
                            // instead of a connection error.
                            if(command.LastError is RemoteResourceLowDiskSpaceException)
                            {
                                throw command.LastError;
                            }
                            throw new NoResponseException("Can't download external resources");
                        }
                        
                        _progressCounter.ResourceValue++;
                    }

                    loadExtCompleted = true;
                }
                catch (NoResponseException)
                {
                    // Retries are counted only for NoResponseException; other exceptions leave the
                    // loop at once.
                    if (attemptsCount > attempts)
                    {
                        throw;
                    }
                    attemptsCount++;
                }
            }
            while (!loadExtCompleted);
        }

        /// <summary>
        /// Async void, so the graph node that calls it finishes straight away and does not wait for
        /// payments. Initialize must complete before RunRecovery starts, and any failure of either
        /// is only logged, so payments never fail the load.
        /// </summary>
        private async void PaymentsInitilize()
        {
            try
            {
                await _paymentService.Initialize();
                await _paymentService.RunRecovery(StopToken);
            }
            catch (Exception e)
            {
                Log.Error("Loading exception occured during PaymentsInitilize", e);
            }
        }

        /// <summary>
        /// Builds and runs the loading graph alongside the Job load. Nodes without DependsOn have
        /// no inputs and are free to start at once; every other node waits for the types it lists,
        /// and a node's return type is what its dependents receive. Any exception is reported, the
        /// Job is discarded and the exception is rethrown to OnStart.
        /// </summary>
        async Task InitializeAsync()
        {
            // Started before the graph so the push service set-up runs alongside the loading. The
            // "Init Galmeria" node picks this task up later.
            Task galmeriaInitTask = _notificationServiceLazy.Value.Initialize();
            // Started before the graph and awaited only after it, so the job's own loading
            // overlaps with the graph.
            var loadJob = Job.Load(StopToken);

            _progressCounter = new ProgressCounter();
            // Every progress change is pushed straight to the loading screen's bar.
            _progressCounter.ProgressReported += (value) =>
            {
                _loadingScreen.SetProgress(true, value);
            };

            TasksGraphBuilder loadingTasksGraph = new TasksGraphBuilder();

            // Has no inputs, so it runs at graph start and resets the bar to zero.
            loadingTasksGraph.Node("Create game repository").Result(() => _progressCounter.Progress = 0);

            // Returns as soon as PaymentsInitilize has been started, because that method is async
            // void.
            loadingTasksGraph.Node("Init payment service").Result(() =>
            {
                PaymentsInitilize();
            });

            loadingTasksGraph.Node("Load lobby resources")
                .Result(async () =>
                {
                    return await LoadLobbyResources();
                });

           

            // User info and the mega bonus request have no inputs, so neither waits for the other.
            loadingTasksGraph.Node("Load User Info")
                .Result(() =>
                {
                    return _lobbyApi.GetUserInfo();
                });

            loadingTasksGraph.Node("Get MegaBonus Info")
                .Result(() =>
                {
                    return _bonusApi.GetMegaBonus(BonusType.SpinMuchBonus);
                });

            // Features are requested only after user info has arrived; the user info value itself
            // is not used.
            loadingTasksGraph.Node("Load featuries list")
                .DependsOn<GetUserInfoResponse>()
                .Result((userInfo) =>
                {
                    return GetFeaturesTask();
                });

            // Joins user info, features and mega bonus. The session gets the user before anything
            // reads it, and progress moves to 20.
            loadingTasksGraph.Node("Update User Info")
                .DependsOn<GetUserInfoResponse>()
                .DependsOn<FeatureDto[]>()
                .DependsOn<MegaBonusValuesResponse>()
                .Result((userInfo, features, megaBonusResponse) =>
                {
                    _gameSession.SetUser(userInfo);
                    _progressCounter.Progress = 20;

                    // The maximum mega bonus value is cast to int and written onto the user info
                    // that the session already holds.
                    userInfo.mega_bonus_up_to = (int) megaBonusResponse.totalMaxMegaBonusValue;
                    // Async void: the social profile upload runs in the background and does not
                    // hold up this node.
                    UpdateUserInfo();

                    // Wrapping the response in a new type lets dependents wait for SetUser to have
                    // run, not just for the raw response to arrive.
                    return new GetUserInfoResponseResult() { UserInfo = userInfo };
                });

            loadingTasksGraph.Node("Init featuries list")
                .DependsOn<GetUserInfoResponseResult>()
                .DependsOn<FeatureDto[]>()
                .Result((userInfo, features) =>
                {
                    _gameSession.SetFeatures(features);
                    return new FeaturesStoredResult();
                });

            // Depends on the features node so that IsCasinoRoomsEnable sees the features already
            // stored by "Init featuries list"; the FeaturesStoredResult dependency orders it after
            // that node has run.
            loadingTasksGraph.Node("Get games task")
                .DependsOn<GetUserInfoResponseResult>()
                .DependsOn<AssetsRemoteResponse>()
                .DependsOn<FeatureDto[]>()
                .DependsOn<FeaturesStoredResult>()
                .Result((userInfo, assets, features, featuresStored) =>
                {
                    return GetGamesTask(_gameSession.IsCasinoRoomsEnable());
                });

            // Runs alongside Get games task, with the same inputs except the FeaturesStoredResult
            // ordering.
            loadingTasksGraph.Node("Get progressive task")
                .DependsOn<GetUserInfoResponseResult>()
                .DependsOn<AssetsRemoteResponse>()
                .DependsOn<FeatureDto[]>()
                .Result((userInfo, assets, features) =>
                {
                    return GetProgressivesTask();
                });

            // Builds the games repository from both lists; the returned FullGamesInformationResult
            // tells later nodes that _gameSession.Games is filled.
            loadingTasksGraph.Node("Set games")
                .DependsOn<FeatureDto[]>()
                .DependsOn<GameInfoDto[]>()
                .DependsOn<Dictionary<string, GameJackpotDto[]>>()
                .Result((features, games, progressives) =>
                {
                    _gameSession.SetGames(_gamesRepositoryFact(games, progressives));
                    return new FullGamesInformationResult() { GamesInfo = games, ProgressivesInfo = progressives };
                });

            // Reads _gameSession.UserInfo, which is safe only because GetUserInfoResponseResult is
            // produced after SetUser.
            loadingTasksGraph.Node("Init analytics")
                .DependsOn<GetUserInfoResponseResult>()
                .Result((userInfo) =>
                {
                    _analytics.LoginModeDimension = _gameSession.LoginMode;
                    _analytics.LevelDimension = _gameSession.UserInfo.level;
                    _analytics.IsPaying = _gameSession.UserInfo.is_payer;
                });

            // Produces the PromotionsRepository that the promotions, personal offers, remote
            // resource, hourly bonus and recovery nodes wait for.
            loadingTasksGraph.Node("Loading promotions list")
                .DependsOn<FeatureDto[]>()
                .Result((features) =>
                {
                    return GetPoromotionsTask();
                });

            // Stores the promotions in the session and moves progress to 25.
            loadingTasksGraph.Node("Init promotions list")
                .DependsOn<FeatureDto[]>()
                .DependsOn<PromotionsRepository>()
                .Result((features, promotions) =>
                {
                    _gameSession.SetPromotions(promotions);
                    _progressCounter.Progress = 25;
                });

            // The loyalty service is started once features exist; its task is the node's result.
            loadingTasksGraph.Node("Init loyalty service")
                .DependsOn<FeatureDto[]>()
                .Result((features) =>
                {
                    return _loyaltyService.Initialize();
                });

            // Has no inputs, so AppsFlyer set-up is free to start at graph start.
            loadingTasksGraph.Node("Init appsflyer service")
                .Result(() =>
                {
                    return _appsFlyer.Initialize();
                });

            // Its InitPersonalOffersServiceResult is what Init Golden Bonus Recovery waits for.
            loadingTasksGraph.Node("Init personalOffers service")
                .DependsOn<FeatureDto[]>()
                .DependsOn<PromotionsRepository>()
                .Result((features, promotions) =>
                {
                    return InitPersonalOffersFunction();
                });


            // Waits for games to be stored in the session, since RunRemoteResourceManager reads
            // _gameSession.Games; the user's level comes from the wrapped user info.
            loadingTasksGraph.Node("Init remote resource manager")
                .DependsOn<GetUserInfoResponseResult>()
                .DependsOn<FeatureDto[]>()
                .DependsOn<FullGamesInformationResult>()
                .DependsOn<PromotionsRepository>()
                .Result((userInfo, features, fullGamesInfo, promotions) =>
                {
                    return RunRemoteResourceManager(userInfo.UserInfo.level, _loyaltyService.SocialStatus);
                });

            // Produces the UserMessage[] used by Init inapps list, Init Golden Bonus Recovery and
            // Promotion Settings.
            loadingTasksGraph.Node("Load inapps list")
                .DependsOn<GetUserInfoResponseResult>()
                .DependsOn<FeatureDto[]>()
                .DependsOn<FullGamesInformationResult>()
                .Result((features, fullGamesInfo, userInfo) =>
                {
                    return GetInAppsTask();
                });

            loadingTasksGraph.Node("Init inapps list")
               .DependsOn<GetUserInfoResponseResult>()
               .DependsOn<FeatureDto[]>()
               .DependsOn<FullGamesInformationResult>()
               .DependsOn<UserMessage[]>()
               .Result((userInfo, features, fullGamesInfo, inApps) =>
               {
                   _gameSession.SetInApps(inApps);
               });

            // When either maintenance feature is enabled, TRS is flagged as under maintenance and
            // Initialize is skipped.
            loadingTasksGraph.Node("Init Trs")
                .DependsOn<FeatureDto[]>()
                .DependsOn<FullGamesInformationResult>()
                .DependsOn<GetUserInfoResponseResult>()
                .Result((features, fullGamesInfo, userInfo) =>
                {
                    if (_gameSession.IsFeatureEnabled(GameFeature.TrsMaintenance) ||
                        _gameSession.IsFeatureEnabled(GameFeature.RewardsMaintenance))
                    {
                        _trsService.IsMaintenance = true;
                        {
                            return;
                        }
                    }

                    _trsService.Initialize();
                });

            // Hands over the notification task started at the top of InitializeAsync; the call is
            // async void, so this node finishes without waiting for notification set-up.
            loadingTasksGraph.Node("Init Galmeria")
                .DependsOn<GetUserInfoResponseResult>()
                .DependsOn<FeatureDto[]>()
                .DependsOn<FullGamesInformationResult>()
                .Result((userInfo, features, fullGamesInfo) =>
                {
                    InitAppoxxeeFunction(galmeriaInitTask);
                });

            loadingTasksGraph.Node("Init Piggy")
                .DependsOn<GetUserInfoResponseResult>()
                .DependsOn<FeatureDto[]>()
                .DependsOn<FullGamesInformationResult>()
                .Result((userInfo, features, fullGamesInfo) =>
                {
                    return UpdatePiggy();
                });

            
            // Hourly bonus info is requested only after user, features, games and promotions are
            // all in place.
            loadingTasksGraph.Node("Init Hourly Bonus")
                .DependsOn<GetUserInfoResponseResult>()
                .DependsOn<FeatureDto[]>()
                .DependsOn<FullGamesInformationResult>()
                .DependsOn<PromotionsRepository>()
                .Result((userInfo, features, fullGamesInfo, promotions) =>
                {
                    return _bonusApi.GetHourlyBonus();
                });

            // Runs only after the messages, promotions and personal offers steps, and yields the
            // RecoveryResult that Finish loading waits for.
            loadingTasksGraph.Node("Init Golden Bonus Recovery")
                .DependsOn<UserMessage[]>()
                .DependsOn<PromotionsRepository>()
                .DependsOn<InitPersonalOffersServiceResult>()
                .Result((messages, promotions, appoxxeeResult) =>
                {
                    return RecoveryFlow();
                });

            // Progress reaches 100 here, once the bonus info and the recovery check are both
            // present; the bonus is stored before the bonus notification is scheduled from it.
            loadingTasksGraph.Node("Finish loading")
                .DependsOn<SpecialBonusInfo>()
                .DependsOn<RecoveryResult>()
                .Result((bonusInfo, recRes) =>
                {
                    _gameSession.UpdateBonus(bonusInfo);
                    _localNotificationsScheduler.ScheduleBonusNotification(_gameSession.BonusModel, _gameSession.LoginMode, _gameSession.UserInfo.first_name);

                    _progressCounter.Progress = 100;
                });

            // Tutorial steps and the custom lobby sound have no inputs and load independently of
            // the rest of the graph.
            loadingTasksGraph.Node("Tutorial Steps")
               .Result(() =>
               {
                   return GetTutorialSteps();
               });

            loadingTasksGraph.Node("Custom Lobby Bg Sound")
               .Result(() =>
               {
                   return _lobbyCustomSoundModel.LoadSound(StopToken);
               });

            // Passes the fetched user messages, which may be an empty array, to the banner
            // service.
            loadingTasksGraph.Node("Promotion Settings")
                .DependsOn<UserMessage[]>()
                .Result((messages) =>
                {
                    _bannerService.SetPromotionBannerData(messages);
                });

            // Extra nodes are added to the same builder before Build, so they can depend on any
            // type produced above.
            _graphBuilderExtender.Register(loadingTasksGraph);

            // The stop token is applied at graph start, and node activity is logged through this
            // controller's logger.
            var tasksGraph = loadingTasksGraph
                .WithStartCancellation(StopToken)
                .WithLogger(Log)
                .Build();
            
            try
            {
                Log.Info("Start Loading Graph Tasks.");

                // A start event and a finish event are streamed for every node, named as above,
                // with its timestamp.
                await tasksGraph.RunAllTasksWithActions((name, timeStamp) =>
                {
                    _eventStreaming.SendEvent(new LoadStartedEvent(name, timeStamp));
                }, (name, timeStamp) =>
                {
                    _eventStreaming.SendEvent(new LoadFinishedEvent(name, timeStamp));
                });
                // Awaited only after the whole graph, so the load counts as done only when both
                // have finished.
                await loadJob;

                Log.Info("Loading Gpraph Tasks completed.");
            }
            catch (Exception e)
            {
                _eventStreaming.SendEvent(new LoadInterruptedEvent(e));
                Log.Error("Loading exception occured", e);
                Job?.Discard();
                throw;
            }
        }

        /// <summary>
        /// Awaits the piggy update, so the Init Piggy node finishes only when it does.
        /// </summary>
        async Task UpdatePiggy()
        {
            await _piggyUpdater.Execute();
        }

        /// <summary>
        /// Has no await, so it runs synchronously: it initializes personal offers, sets progress to
        /// 50 and returns the marker that gates the recovery check.
        /// </summary>
        async private Task<InitPersonalOffersServiceResult> InitPersonalOffersFunction()
        {
            _personalOffersService.Initialize();
            _progressCounter.Progress = 50;
            return new InitPersonalOffersServiceResult();
        }

        /// <summary>
        /// Chains the notification service start-up with the mobile user info upload, waits at most
        /// 500 ms for that chain, then starts tag syncing. UpdateMobileUserInfo is async void, so
        /// the chain counts as finished once that method reaches its first await, not when the
        /// upload ends.
        /// </summary>
        async private void InitAppoxxeeFunction(Task galmeriaInitTask)
        {
            Task appCombined = Task.Run(async () =>
            {
                await galmeriaInitTask;
                UpdateMobileUserInfo();
            });
            // For example, if set-up takes 2 s this line returns after 500 ms, but
            // InitializeNotifications still awaits the whole chain before it syncs anything.
            await Task.WhenAny(appCombined, Task.Delay(500));
            InitializeNotifications(appCombined);
        }

        /// <summary>
        /// Once notification set-up has finished, sends the player's device tags and then the
        /// custom fields, in that order, using the session user and loyalty status.
        /// </summary>
        async private void InitializeNotifications(Task notificationInitTask)
        {
            await notificationInitTask;

            await _notificationServiceLazy.Value.SyncDeviceTags(
                _gameSession.LoginMode == LoginMode.Facebook,
                _gameSession.UserInfo.is_payer,
                _gameSession.UserInfo.is_one_week_since_last_payment,
                _loyaltyService.SocialStatus,
                _gameSession.Session.UserId);

            await _notificationServiceLazy.Value.SetupCustomFields(
                _gameSession.UserInfo,
                _loyaltyService,
                _gameSession.Session.UserId);
        }

        /// <summary>
        /// Asks the server whether a bonus needs recovery; a recoverable failure becomes a null
        /// response, which leaves NeedRecovery false.
        /// </summary>
        private async Task<RecoveryResult> RecoveryFlow()
        {
            var recoveryResponse = await Exec.AsyncBlock(() =>
            {
                return _bonusApi.NeedRecover();
            })
            .With(func => _executionStrategies.ReturnOnRecoverableException(func, (NeedRecoveryResponse) null))
            .Build();

            // True only for a golden bonus that needs recovery: a response of GoldenBonus with
            // needRecover true gives true, while any other bonus type, needRecover false or a null
            // response gives false.
            _gameSession.NeedRecovery = recoveryResponse?.BonusType == BonusType.GoldenBonus && recoveryResponse.needRecover;

            return new RecoveryResult();
        }

        /// <summary>
        /// Any failure yields an empty repository, so the nodes that need promotions still run.
        /// </summary>
        private async Task<PromotionsRepository> GetPoromotionsTask()
        {
            try
            {
                IReadOnlyCollection<PromotionInfo> promotions = await _lobbyApi.GetAllActivePromotions();
                return new PromotionsRepository(promotions, _gameSession);
            }
            catch
            {
                return new PromotionsRepository(new PromotionInfo[0], _gameSession);
            }
        }

        /// <summary>
        /// A failed request yields an empty array, so in-app messages, recovery and banners
        /// continue with no messages.
        /// </summary>
        private async Task<UserMessage[]> GetInAppsTask()
        {
            try
            {
                Log.Debug("Get InApps");
                return await _lobbyApi.GetUserMessages();
            }
            catch (Exception)
            {
                Log.Warn("Failed to get InApps");
                return new UserMessage[0];
            }
        }

        /// <summary>
        /// Shows the mandatory update popup again and again until its task has completed with true
        /// or a stop is requested, then opens the marketplace update page unless stopping.
        /// </summary>
        private async Task OnForceUpdateRequired()
        { 
            bool reopenSuspend = false;
            while (true)
            {
                var needToUpdate = await this.CreateAndShowPopup(_overlayFactory, () => _uiFactory.CreateAndInitialize_RenvatraUpdateAvailablePopupAsMandatory());
                // The popup only counts as confirmed when its task has completed and its result is
                // true; any other outcome shows the popup again.
                if (needToUpdate.IsCompleted && needToUpdate.Result)
                {
                    reopenSuspend = true;
                }
                if (reopenSuspend)
                {
                    break;
                }
                if (StopToken.IsCancellationRequested)
                    break;
            }

            if (StopToken.IsCancellationRequested == false)
            {
                _applicationMarketplace.OpenUpdatePage();
            }
        }

        /// <summary>
        /// Sends the push tokens to the lobby only when the device is registered for push and both
        /// tokens are non-empty; upload errors are logged and not rethrown.
        /// </summary>
        async private void UpdateMobileUserInfo()
        {
            string token = _notificationServiceLazy.Value.SupplierToken;
            string deviceToken = _notificationServiceLazy.Value.DeviceToken;
            if (_notificationServiceLazy.Value.RegisteredForPush &&
                !string.IsNullOrEmpty(token) &&
                !string.IsNullOrEmpty(deviceToken))
            {
                try
                {
                    await _lobbyApi.UpdateMobileUserInfo(token, deviceToken);
                }
                catch (Exception e)
                {
                    Log.Error("Failed to update mobile user info", e);
                }
            }
        }

        /// <summary>
        /// Runs only when a social network profile is present and uploads its names, location,
        /// friend count, page like, email and gender as an int; AppException is swallowed, so a
        /// failed upload never interrupts loading.
        /// </summary>
        async private void UpdateUserInfo()
        {
            if (_gameSession.SocialNetworkProfile != null)
            {
                try
                {
                    SocialNetworkUserInfo socialNetworkProfile = _gameSession.SocialNetworkProfile;
                    await _lobbyApi.UpdateUserInfo(
                        socialNetworkProfile.FirstName,
                        socialNetworkProfile.LastName,
                        socialNetworkProfile.City,
                        socialNetworkProfile.Country,
                        socialNetworkProfile.GameFriendsCount,
                        socialNetworkProfile.LikedPages.Contains(RenvatraPageId),
                        socialNetworkProfile.Email,
                        (int) socialNetworkProfile.Gender).ConfigureAwait(false);
                }
                catch (AppException)
                {
                }
            }
        }

        /// <summary>
        /// Prepares the resource provider, splits available, non-embedded games into unlocked and
        /// locked ids and starts the remote resource manager with them. The first locked game that
        /// unlocks at the next level, needs no app update and is found by FindByUnlockLevel is
        /// moved out of the locked list and passed on its own.
        /// </summary>
        private async Task RunRemoteResourceManager(int userLevel, LoyaltyStatus loyaltyStatus)
        {
            // Only these two provider types get set-up here: one receives every game, the other is
            // initialized asynchronously; any other provider type is used without set-up.
            if (_remoteResourceProvider is BRITEVEX.Shared.Machines.Logic.RemoteResourceProvider)
            {
                ((BRITEVEX.Shared.Machines.Logic.RemoteResourceProvider)_remoteResourceProvider).SetGames(_gameSession.Games.All);
            }
            else if (_remoteResourceProvider is BRITEVEX.Shared.Machines.Logic.RemoteResourceProviderExperimental)
            {
                await ((BRITEVEX.Shared.Machines.Logic.RemoteResourceProviderExperimental)_remoteResourceProvider).Initialize();
            }

            // Unavailable or embedded games are left out completely, so no bundle is made for
            // them.
            List<GameModel> gameData = _gameSession.Games.All.Where(g => g.IsAvailable && !g.IsEmbedded).ToList();
            List<int> unlockedGameIds = gameData.Where(g => g.IsUnlocked(userLevel, loyaltyStatus)).Select(r => r.GameId).ToList();
            // Locked means every remaining game id that is not unlocked for this level and loyalty
            // status.
            List<int> lockedGameIds = gameData.Select(i => i.GameId).Except(unlockedGameIds).ToList();

            var assetBundles = gameData
                .Select(g => new RemoteResourceBundle<int, RemoteResource> { Id = g.GameId })
                .ToArray();

            // Example: at level 7 with games A, B, C and D, where IsUnlocked holds only for A and
            // FindByUnlockLevel(8) yields C then B, with C needing an app update: B becomes the
            // next game and the locked list is C and D.
            GameModel nextGame = _gameSession.Games.FindByUnlockLevel(userLevel + 1).FirstOrDefault(g => lockedGameIds.Contains(g.GameId) && !g.AppUpdateRequired);
            if (nextGame != null)
            {
                lockedGameIds.Remove(nextGame.GameId);
            }

            // When there is no next game, the flag is false and the id passed is 0.
            _remoteResourceManager.Run(assetBundles,
                unlockedGameIds,
                lockedGameIds,
                nextGame != null,
                nextGame?.GameId ?? 0);
        }

        /// <summary>
        /// Takes the loading screen off the canvas; it is disposed later in OnDispose.
        /// </summary>
        protected override void OnStop()
        {
            Canvas.RemoveChild(_loadingScreen);
        }

        /// <summary>
        /// Disposes the screen and view context if they were created, and hides the splash for a
        /// TelraniaSlotsGame.
        /// </summary>
        protected override void OnDispose()
        {
            _loadingScreen?.Dispose();
            ViewContext?.Dispose();
            (_game as TelraniaSlotsGame)?.HideSplash();
        }

        /// <summary>
        /// Requests the state of every GameFeature value. A failure yields an empty array, so the
        /// session stores no features and all downstream nodes still run.
        /// </summary>
        private async Task<FeatureDto[]> GetFeaturesTask()
        {
            try
            {
                Log.Debug("Get list of features");
                return await _lobbyApi.GetFeatures(EnumExt.EnumToArray<GameFeature>());
            }
            catch (Exception e)
            {
                Log.Warn("Failed to get list of features", e);
                return new FeatureDto[0];
            }
        }

        /// <summary>
        /// The rooms flag is decided by the caller from the features already stored; a failure
        /// yields no games.
        /// </summary>
        private async Task<GameInfoDto[]> GetGamesTask(bool roomEnabled)
        {
            try
            {
                Log.Debug("Get list of games");
                return await _lobbyApi.GetGamesInfo(roomEnabled);
            }
            catch (Exception e)
            {
                Log.Warn("Failed to get list of games", e);
                return new GameInfoDto[0];
            }
        }

        /// <summary>
        /// A failure yields an empty map, so the games repository is built without jackpots.
        /// </summary>
        private async Task<Dictionary<string, GameJackpotDto[]>> GetProgressivesTask()
        {
            try
            {
                Log.Debug("Get progressive saves of games");
                return await _lobbyApi.GetProgressiveJackpots();
            }
            catch (Exception e)
            {
                Log.Warn("Failed to get progressive saves of games", e);
                return new Dictionary<string, GameJackpotDto[]>();
            }
        }

        /// <summary>
        /// Reads the saved tutorial step count and stores it in the session; any failure stores 0
        /// and logs a warning.
        /// </summary>
        private async Task GetTutorialSteps()
        {
            try
            {
                var stepsCount = await _lobbyApi.DataSaverGet("TUTORIAL_STEPS");

                _gameSession.SetTutorialSteps(stepsCount);
            }
            catch
            {
                _gameSession.SetTutorialSteps(0);
                Log.Warn("Couldn't load tutorial shared data");
            }
        }

        /// <summary>
        /// Wraps the user info so nodes that depend on it wait for Update User Info, which has
        /// already put the user into the session.
        /// </summary>
        internal class GetUserInfoResponseResult
        {
            public GetUserInfoResponse UserInfo { get; set; }
        }

        /// <summary>
        /// Marker produced by RecoveryFlow after NeedRecovery is set; Finish loading depends on it.
        /// </summary>
        internal class RecoveryResult
        { }

        /// <summary>
        /// Marker type only: features have been stored in the session.
        /// </summary>
        private class FeaturesStoredResult
        { }

        /// <summary>
        /// Carries the games and jackpots passed to the repository; dependents use it mainly to
        /// know that _gameSession.Games is already filled.
        /// </summary>
        internal class FullGamesInformationResult
        {
            public GameInfoDto[] GamesInfo { get; set; }
            public Dictionary<string, GameJackpotDto[]> ProgressivesInfo { get; set; }
        }
    }
}
