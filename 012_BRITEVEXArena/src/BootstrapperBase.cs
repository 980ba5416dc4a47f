/*
 * Builds the application's Autofac container from a game object and two thread contexts.
 * Initialize stores its three arguments and then awaits Register. Register adds the shared
 * services, then the game's own modules, then the commands, and only then builds the container and
 * publishes it through Container. Autofac makes the last registration of a service its default, so
 * a later step that registers a service again replaces the earlier default. Many services are tied
 * to lifetime scopes tagged GameScope.AppSession or GameScope.Game and can only be resolved inside
 * such a scope.
 */
using System.Threading.Tasks;
using Autofac;
using Autofac.Core;
using Evtero;
using Core;
using Core.Cache;
using Core.Network;
using Core.Settings;
using Core.Storage;
using RemoteResources;
using SF.Common;
using SF.Common.DebugInfo;
using SF.Common.Env;
using SF.Common.EventStreaming;
using SF.Common.Logging;
using SF.Common.Network;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using SF.Common.Utils;
using SF.Common.Utils.Polling;
using SF.Common.Utils.Polling.Implementation;
using Core.Utils.TasksGraph;
using BRITEVEX.Arena.Arena;
using BRITEVEX.Arena.Arena.AgeGate;
using BRITEVEX.Arena.Arena.Arena;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Friends;
using BRITEVEX.Arena.BootstrapperModules;
using BRITEVEX.Arena.Dev;
using BRITEVEX.Arena.Game;
using BRITEVEX.Arena.Init;
using BRITEVEX.Arena.Load;
using static BRITEVEX.Arena.Load.AdxService;
using BRITEVEX.Arena.Login;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Tournamania.Controllers;
using BRITEVEX.Machines.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.Lobby.Banner;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.AppsFlyer;
using BRITEVEX.Shared.Analytics.EventStreaming;
using BRITEVEX.Shared.Analytics.SessionTracking;
using BRITEVEX.Shared.Assets;
using BRITEVEX.Shared.Benefits;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Deeplinking;
using BRITEVEX.Shared.EmailReminder;
using BRITEVEX.Shared.FbAppChecker;
using BRITEVEX.Shared.Friends;
using BRITEVEX.Shared.Gifts;
using BRITEVEX.Shared.Gifts.Controller;
using BRITEVEX.Shared.Gifts.Facade;
using BRITEVEX.Shared.InApp.Controllers;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.LikeUs;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Machines.Views.GameIcon;
using BRITEVEX.Shared.Navigation.Controller;
using BRITEVEX.Shared.Notifications;
using BRITEVEX.Shared.Payments.Controller;
using BRITEVEX.Shared.PersonalOffers.Controller;
using BRITEVEX.Shared.PersonalOffers.Service;
using BRITEVEX.Shared.PiggyBank.Service;
using BRITEVEX.Shared.RateUs;
using BRITEVEX.Shared.RegistrationReminders;
using BRITEVEX.Shared.RegistrationReminders.API;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Tournamania;
using BRITEVEX.Shared.TotalRewardsSocial;
using BRITEVEX.Shared.TotalRewardsSocial.Communicator;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using XLog;

namespace BRITEVEX.Arena
{
    /// <summary>
    /// A subclass can override RegisterGlobalServices to add or replace registrations, calling the
    /// base method to keep the shared set.
    /// </summary>
    public abstract class BootstrapperBase
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("BootstrapperBase");

        /// <summary>
        /// Set by Initialize and read throughout registration. Several of its members are
        /// registered as existing instances, so the container hands out those same objects instead
        /// of creating new ones.
        /// </summary>
        protected TelraniaSlotsGame Game;
        /// <summary>
        /// These contexts are passed to RemoteResourcesModule and RemoteAssetsModule during
        /// registration. They must be stored before Register runs, or the modules would receive
        /// null.
        /// </summary>
        private ThreadWithContext _remoteResourcesThreadWithContext;
        private ThreadWithContext _remoteAssetsThreadWithContext;

        /// <summary>
        /// Stays null until Register has built the container, so reading it before the Initialize
        /// task completes gives null.
        /// </summary>
        public IContainer Container { get; set; }

        /// <summary>
        /// The arguments are stored before Register because RegisterGlobalServices reads them while
        /// adding registrations. The returned task completes only once the container is built.
        /// </summary>
        public async Task Initialize(TelraniaSlotsGame game, ThreadWithContext remoteResourcesThreadWithContext, ThreadWithContext remoteAssetsThreadWithContext)
        {
            Game = game;
            _remoteResourcesThreadWithContext = remoteResourcesThreadWithContext;
            _remoteAssetsThreadWithContext = remoteAssetsThreadWithContext;
            await Register();
        }

        private async Task Register()
        {
            var builder = new ContainerBuilder();

            Log.Trace("Registering services...");
            // Global registrations go first, so the game's modules and the commands added after
            // them take precedence for any service they register again.
            await RegisterGlobalServices(builder);

            Log.Trace("Registering specific modules for {0}...", Game.GetType().FullName);
            Game.RegisterGameModules(builder);
            RegisterCommands(builder);

            Log.Trace("Building container...");
            // Autofac resolves lazily, so a missing named directory or other missing dependency
            // does not fail here. It fails when a service that needs it is first resolved.
            Container = builder.Build();
            Log.Info("Container constructed!");
        }

        protected virtual async Task RegisterGlobalServices(ContainerBuilder builder)
        {
            // One game object serves all three service types. ExternallyOwned stops the container
            // from disposing it when the container is disposed.
            builder.RegisterInstance(Game).As<TelraniaSlotsGame>().As<Evtero.Game>().As<SlotsGame>().SingleInstance().ExternallyOwned();

            builder.RegisterInstance(Game.Platform.GameThreadEnvironment).As<IThreadEnvironment>().SingleInstance().ExternallyOwned();

            // An instance registered this way is the same object on every resolve.
            builder.RegisterInstance(Game.ResourceManager).As<IResourceManager>();
            builder.RegisterInstance(Game.Navigator);
            builder.RegisterInstance(Game.ScreenManager);
            builder.RegisterInstance(Game.ScreenSettings);

            builder.RegisterInstance(Game.EventAggregator);
            builder.RegisterType<AppEventAggregator>().SingleInstance();
            builder.RegisterType<AppEventAggregatorFactory>().SingleInstance();
            // One aggregator per AppSession-tagged scope. Resolving it from a scope with no
            // AppSession-tagged ancestor throws.
            builder.RegisterType<SessionEventAggregator>().InstancePerMatchingLifetimeScope(GameScope.AppSession);

            
            builder.RegisterType<GameSession>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            // The condition lambda always returns true, so it gives the same answer on every
            // resolve. One balance object is kept per AppSession scope.
            builder.RegisterBasedOnCondition<IBalance, Balance, OptimisticBalance>(c => true).InstancePerMatchingLifetimeScope(GameScope.AppSession);

            // The IDirectory constructor argument comes from the registration named
            // ImageCacheDirectory.
            builder.RegisterType<CacheManager>().WithParameter(ResolvedParameter.ForNamed<IDirectory>("ImageCacheDirectory")).SingleInstance();

            // No lifetime is given, so each resolve creates a new serializer or a new storage.
            // Each storage gets its directory from the parameter supplied at the resolve sites
            // below.
            builder.RegisterType<JsonObjectSerializer>().As<IObjectSerializer>();
            builder.RegisterType<FilePerKeyValueStorage>().As<IKeyValueStorage>();
            builder.RegisterType<SceneFactory>().SingleInstance();
            // When RemoteResourcesMode.IsOverride is false, the remote resources directory fills
            // both directory arguments. When it is true, the third argument comes from
            // RemoteResourcesOverrideDirectory. The flag is read each time a provider is built,
            // and this registration builds one per resolve.
            builder.Register(ctx => new GameContentProvider(ctx.Resolve<Evtero.Game>(), ctx.ResolveNamed<IDirectory>("RemoteResourcesDirectory"), RemoteResourcesMode.IsOverride ? ctx.ResolveNamed<IDirectory>("RemoteResourcesOverrideDirectory") : ctx.ResolveNamed<IDirectory>("RemoteResourcesDirectory"))).As<IGameContentProvider>();
            
            // The predicate matches only the IKeyValueStorage constructor parameter. The value
            // supplied is a fresh storage over GameIconsSettingsDirectory, which keeps icon
            // settings apart from the other stores.
            builder.RegisterType<GameIconProvider>()
                .WithParameter((pi, c) => pi.ParameterType == typeof (IKeyValueStorage), (pi, c) => c.Resolve<IKeyValueStorage>(ResolvedParameter.ForNamed<IDirectory>("GameIconsSettingsDirectory"))).SingleInstance();

            // Each lifetime scope gets its own factory, shared within that scope under both the
            // class and ICommandFactory.
            builder.RegisterType<CommandFactory>().AsSelf().As<ICommandFactory>().InstancePerLifetimeScope();
            builder.RegisterType<SocialNetworkUnauthorizedHandler>().SingleInstance();
            builder.RegisterType<FacebookSocialNetwork>().AsSelf().As<ISocialNetwork>().SingleInstance();
            builder.RegisterType<AuthenticationFacade>().AsSelf().As<AuthenticationFacade>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<WebImageLoader>().SingleInstance();
            builder.RegisterType<StandaloneAvatarProvider>().InstancePerMatchingLifetimeScope(GameScope.AppSession);

            builder.RegisterType<StageConfigurator>().SingleInstance();
            builder.RegisterType<ProxyConfigurator>().SingleInstance();

            // Application settings use a store over SettingsDirectory and are shared app-wide.
            builder.Register(ctx => new ApplicationSettingsProvider(ctx.Resolve<IKeyValueStorage>(ResolvedParameter.ForNamed<IDirectory>("SettingsDirectory")))).SingleInstance();
            // The store uses a subdirectory of GameDirectory named Settings_ plus the session's
            // user id, so user id 42 gives Settings_42 and each user's settings stay separate. It
            // needs GameSession, which lives in an AppSession scope, and that is why it uses the
            // same matching lifetime.
            builder.Register(ctx => new UserSettingsProvider(ctx.Resolve<IKeyValueStorage>(new TypedParameter(typeof(IDirectory), ctx.ResolveNamed<IDirectory>("GameDirectory").Subdirectory("Settings_" + ctx.Resolve<BRITEVEX.Shared.Common.Model.GameSession>().Session.UserId))))).InstancePerMatchingLifetimeScope(GameScope.AppSession);
            // Works like the user settings, but the name adds _v. followed by
            // IDeviceInfo.ApplicationVersion. After the app version changes, this provider reads a
            // different directory, while the per-user directory above stays the same.
            builder.Register(ctx => new UserPerVersionSettingsProvider(ctx.Resolve<IKeyValueStorage>(new TypedParameter(typeof(IDirectory), ctx.ResolveNamed<IDirectory>("GameDirectory").Subdirectory("Settings_" + ctx.Resolve<BRITEVEX.Shared.Common.Model.GameSession>().Session.UserId + "_v." + ctx.Resolve<BRITEVEX.Shared.Common.IDeviceInfo>().ApplicationVersion))))).InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.Register(ctx => new ApplicationSecureSettingsProvider(ctx.Resolve<ISecureKeyValueStorage>(ResolvedParameter.ForNamed<IDirectory>("SecureSettingsDirectory")))).SingleInstance();

            // This is the only ISecureKeyValueStorage registered here. It wraps a plain key-value
            // store over SecureSettingsDirectory, and as a singleton it is shared by the secure
            // settings provider and every other consumer.
            builder.Register(ctx => new SecuredStorageDecorator(ctx.Resolve<IKeyValueStorage>(ResolvedParameter.ForNamed<IDirectory>("SecureSettingsDirectory")))).As<ISecureKeyValueStorage>().SingleInstance();

            builder.RegisterType<AppSettings>().SingleInstance();
            // GamerSettings is created once per AppSession scope, unlike the app-wide AppSettings.
            builder.RegisterType<GamerSettings>().InstancePerMatchingLifetimeScope(GameScope.AppSession);

            // Each session scope gets its own request preprocessor and its own exception
            // processor.
            builder.RegisterType<AutoLoginPreprocessor>().As<IRequestPreprocessor>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<SessionLostExceptionHandler>().As<IExceptionProcessor>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<AuthenticationApi>();
            builder.RegisterType<LobbyRawApi>();
            // PropertiesAutowired also fills public settable properties from the container after
            // construction. AsImplementedInterfaces lets consumers ask for any interface of
            // LobbyApi instead of the class itself.
            builder.RegisterType<LobbyApi>().AsSelf().AsImplementedInterfaces().InstancePerMatchingLifetimeScope(GameScope.AppSession).PropertiesAutowired();
            builder.RegisterType<GameApi>().InstancePerMatchingLifetimeScope(GameScope.AppSession).PropertiesAutowired();
            builder.RegisterType<BonusApi>().AsSelf().AsImplementedInterfaces().InstancePerMatchingLifetimeScope(GameScope.AppSession).PropertiesAutowired();
            builder.RegisterType<NreGameApi>().InstancePerMatchingLifetimeScope(GameScope.AppSession).PropertiesAutowired();
            builder.RegisterType<RegistrationReminderApi>().InstancePerMatchingLifetimeScope(GameScope.AppSession).PropertiesAutowired();
            // One request manager per lifetime scope, so services resolved in the same scope share
            // it.
            builder.RegisterType<ApiRequestManager>().InstancePerLifetimeScope();
            builder.RegisterType<UriResolver>().As<UriResolver>().SingleInstance();

            builder.RegisterType<JsonFormatter>().As<IDtoFormatter>();

            builder.RegisterType<EmailReminderSettings>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<EmailReminderService>();

            builder.RegisterType<SoftUpdateReminderService>();


            builder.RegisterType<NetworkConnectionMonitor>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            // ExternallyOwned controllers are created on each resolve and are never disposed by
            // the container, so whoever resolves one must dispose it.
            builder.RegisterType<ArenaController>().ExternallyOwned().PropertiesAutowired();
            builder.RegisterType<LoginController>().ExternallyOwned();
            builder.RegisterType<AgeGateControllerBase>().ExternallyOwned();
            builder.RegisterType<InitConfigurator>().ExternallyOwned();
            builder.RegisterType<InitializeController>().ExternallyOwned();
            builder.RegisterType<PostInitConfigurationController>().ExternallyOwned();
            // Within a scope the factory is shared under its own type and its interfaces, but
            // disposing the scope does not dispose it.
            builder.RegisterType<ControllerFactory>().AsSelf().AsImplementedInterfaces().InstancePerLifetimeScope().ExternallyOwned();

            builder.RegisterType<LoadController>().ExternallyOwned();
            builder.RegisterType<ShareGiftController>().ExternallyOwned();
            builder.RegisterType<StageConfigurationController>().ExternallyOwned();
            // Tied to the Game-tagged scope rather than the AppSession scope, so each Game scope
            // gets its own controller.
            builder.RegisterType<TournamaniaGameController>().InstancePerMatchingLifetimeScope(GameScope.Game);
            builder.RegisterType<SocialNetworkLoginController>().ExternallyOwned();
            builder.RegisterType<MaintenanceModeController>().ExternallyOwned();

            builder.RegisterType<EmailReminderPopupController>().ExternallyOwned();
            builder.RegisterType<FriendsPopupController>().ExternallyOwned();
            // An open generic registration: any closed form of the controller can be resolved
            // without registering each pair of type arguments.
            builder.RegisterGeneric(typeof (AquireFriendPermissionController<,>)).ExternallyOwned();
            builder.RegisterType<InviteFriendsPopupController>().ExternallyOwned();
            builder.RegisterType<SendGiftController>().ExternallyOwned();

            // Each resolve creates a new LogSender, which is also what Autofac does when no
            // lifetime is given.
            builder.RegisterType<LogSender>().InstancePerDependency();
            builder.RegisterType<SendLogsController>().ExternallyOwned();
            builder.RegisterType<ServicePopupController>().ExternallyOwned();
            builder.RegisterType<GameLaunchController>().ExternallyOwned();

            // The purchase controllers also receive property injection after construction.
            builder.RegisterType<BuyCoinsController>().ExternallyOwned().PropertiesAutowired();
            builder.RegisterType<BuyMachineUnlockController>().ExternallyOwned().PropertiesAutowired();
            builder.RegisterType<BuyBreakPiggyBankController>().ExternallyOwned().PropertiesAutowired();

            builder.RegisterType<RemoteAssetsConfigurationController>().ExternallyOwned();
            builder.RegisterType<RemoteResourcesConfigurationController>().ExternallyOwned();

            builder.RegisterType<GameInAppMessageController>().ExternallyOwned();
            builder.RegisterType<BuyPersonalOfferController>().ExternallyOwned().PropertiesAutowired();

            builder.RegisterType<BuyRespinMegaBonusController>().ExternallyOwned().PropertiesAutowired();
            builder.RegisterType<BuyReplayBonusController>().ExternallyOwned().PropertiesAutowired();

            builder.RegisterType<RegistrationReminderSettings>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<RegistrationReminderRule>().InstancePerMatchingLifetimeScope(GameScope.AppSession);

            builder.RegisterType<OneRewardSettings>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<TrsSettings>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<TrsService>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<TrsUiCustomizer>().InstancePerMatchingLifetimeScope(GameScope.AppSession);

            builder.RegisterType<WelcomeScreenSettings>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<TournamaniaPopupBehavior>().InstancePerMatchingLifetimeScope(GameScope.AppSession);

            builder.RegisterType<LoyaltyService>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<LoyaltySettings>().InstancePerMatchingLifetimeScope(GameScope.AppSession);

            builder.RegisterType<RegistrationReminderService>().InstancePerMatchingLifetimeScope(GameScope.AppSession);

            builder.RegisterType<PollingService>().As<IPollingService>();

            builder.RegisterType<AppsFlyerSettings>().SingleInstance();

            builder.RegisterType<RenvatraAnalytics>().SingleInstance();
            builder.RegisterType<LocalNotificationsScheduler>().AsSelf().SingleInstance().ExternallyOwned();

            builder.RegisterType<Session>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<Root>().SingleInstance();

            // Whichever implementation the extension picks for the Tournamania feature is kept
            // once per AppSession scope.
            builder.RegisterBasedOnFeature<ITournamaniaService, TournamaniaService, TournamaniaServiceStub>(GameFeature.Tournamania).InstancePerMatchingLifetimeScope(GameScope.AppSession);

            builder.RegisterType<PromotionService>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<BannerService>().InstancePerMatchingLifetimeScope(GameScope.AppSession);

            // OnActivated runs after each new GiftManager is built, which happens once per
            // AppSession scope. It attaches the manager to the singleton ISocialNetwork.
            builder.RegisterType<GiftManager>().InstancePerMatchingLifetimeScope(GameScope.AppSession)
                .OnActivated(e => BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts.SocialNetworkGifts.Attach(e.Context.Resolve<ISocialNetwork>(), e.Instance));
            builder.RegisterType<GiftSharingManager>().InstancePerMatchingLifetimeScope(GameScope.AppSession);

            builder.RegisterType<ShareSettings>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<FriendsAndGiftsTriggerSettings>().InstancePerMatchingLifetimeScope(GameScope.AppSession);

            builder.RegisterInstance(Game.NavigationStack);
            builder.RegisterType<ViewContext>().ExternallyOwned();
            builder.RegisterType<MachinesViewContext>().ExternallyOwned();

            builder.RegisterType<BenefitsUICustomizer>();

            builder.RegisterType<GameIconViewModelBuilder>();
            builder.RegisterType<GameIconFactory>();
            
            builder.RegisterType<GamesRepository>().ExternallyOwned();

            // The bet managers and game API providers are registered only under ApiType keys. They
            // must be resolved by key, for example ResolveKeyed<BetManager>(ApiType.Nre) or
            // through IIndex, and a plain BetManager or IGameApi resolve matches none of them.
            builder.RegisterType<NreBetManager>()
                .Keyed<BetManager>(ApiType.Nre);
            builder.RegisterType<OreBetManager>()
                .Keyed<BetManager>(ApiType.Ore);

            builder.RegisterType<GameApiOreProvider>()
                .Keyed<IGameApi>(ApiType.Ore);

            builder.RegisterType<GameApiNreProvider>()
                .Keyed<IGameApi>(ApiType.Nre);

            builder.RegisterType<ContestModelBuilder>();

            // One provider factory per Game-tagged scope.
            builder.RegisterType<MachinesProviderFactory>().InstancePerMatchingLifetimeScope(GameScope.Game);
            builder.RegisterType<ExecutionStrategies>();
            // The thread contexts stored by Initialize reach the two remote modules here, which is
            // why Initialize must assign them before Register runs.
            builder.RegisterModule(new RemoteResourcesModule(_remoteResourcesThreadWithContext));
            builder.RegisterModule(new RemoteAssetsModule(_remoteAssetsThreadWithContext));

            builder.RegisterType<PersonalOffersService>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<PersonalOffersServiceApiWrapper>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterType<UserOfferFilter>().InstancePerMatchingLifetimeScope(GameScope.AppSession);

            builder.RegisterBasedOnFeature<IPiggyBankService, PiggyBankService, PiggyBankServiceStub>(GameFeature.PiggyBank).InstancePerMatchingLifetimeScope(GameScope.AppSession);
            builder.RegisterBasedOnFeature<IRateUsService, RateUsService, RateUsServiceStub>(GameFeature.RateUs).InstancePerMatchingLifetimeScope(GameScope.AppSession);

            builder.RegisterBasedOnFeature<ILikeUsService, LikeUsService, LikeUsServiceStub>(GameFeature.LikeUs).InstancePerMatchingLifetimeScope(GameScope.AppSession);

            builder.RegisterType<PiggyBankServiceApiWrapper>().InstancePerMatchingLifetimeScope(GameScope.AppSession);
            
            // Stub implementations hold these interfaces by default. A later registration of the
            // same interface, from the game's modules or a subclass, becomes the default instead.
            builder.RegisterType<DebugDisplayStub>().As<IDebugDisplay>().SingleInstance();
            builder.RegisterModule<HttpModule>();

            builder.RegisterType<DeeplinkingService>().SingleInstance();

            // The game's own event streaming object is exposed as IEventStreaming.
            // EventStreamingInitializer is kept as a single app-wide instance.
            builder.RegisterInstance(Game.EventStreaming).As<IEventStreaming>();
            builder.RegisterType<EventStreamingInitializer>().SingleInstance();

            builder.RegisterType<GraphBuilderExtenderStub>().As<IGraphBuilderExtender>();
            builder.RegisterType<FacebookAppCheckerStub>().As<IFacebookAppChecker>();
        }

        /// <summary>
        /// Runs after the game's modules, so a type registered both here and by the game resolves
        /// to this registration by default.
        /// </summary>
        private void RegisterCommands(ContainerBuilder builder)
        {
            builder.RegisterType<CollectCouponCommand>().PropertiesAutowired();
            builder.RegisterType<BuyBreakPiggyBankCommand>();
            builder.RegisterType<OpenOneRewardWidgetCommand>();
            builder.RegisterType<InviteFriendsTriggerCommand>();
            builder.RegisterType<SendGiftsTriggerCommand>();
            // Two constructor parameters come from named registrations: the directory named
            // RemoteAssetsDirectory and the verifier named RemoteAssetsVerifier. All other
            // parameters are resolved normally, and each resolve builds a new command.
            builder.RegisterType<RequestPackageCommand>().WithParameter(ResolvedParameter.ForNamed<IDirectory>("RemoteAssetsDirectory")).WithParameter(ResolvedParameter.ForNamed<IRemoteResourceVerifier>("RemoteAssetsVerifier"));
            // The session tracking settings, parameters and service are each a single app-wide
            // instance, even though they are registered alongside per-resolve commands.
            builder.RegisterType<SessionTrackingSettings>().AsSelf().SingleInstance();
            builder.RegisterType<SessionTrackingParameters>().AsSelf().SingleInstance();
            builder.RegisterType<SessionTrackingService>().AsSelf().SingleInstance();
        }
    }
}
