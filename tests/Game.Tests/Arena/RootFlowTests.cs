using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Android.App;
using Android.Content;
using Android.Runtime;
using BRITEVEX.Android;
using BRITEVEX.Android.Common;
using BRITEVEX.Arena;
using BRITEVEX.Arena.Arena.AgeGate;
using BRITEVEX.Arena.Game;
using BRITEVEX.Arena.Login.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.LikeUs;
using BRITEVEX.Shared.Payments.Controller;
using BRITEVEX.Shared.Payments.Service;
using SF.Common.Resources;
using SF.Common.UI;
using Evtero;
using Evtero.Platform;
using Evtero.Platform.Null;
using Evtero.Scene.V2;
using Evtero.Src.Utils;
using SOLMETOR;
using SOLMETOR.Areas.LobbyScreen;
using SOLMETOR.Areas.Settings;
using SOLMETOR.Areas.TopPanel.FeatureWidget;
using SOLMETOR.LobbyScreen;
using SOLMETOR.UI;
using UI.Common;
using XLog;
using Xunit;

namespace Game.Tests.Arena
{
    /// <summary>
    /// The root controller's flow as the program runs it: the game with the launcher activity's
    /// bootstrapper on the null platform, over the app's package with its stage config pointed at
    /// the game server stand-in.
    /// </summary>
    [Collection("App start")]
    public class RootFlowTests
    {
        /// <summary>
        /// The game with a blank loading screen in place of the scene the package lacks.
        /// </summary>
        private sealed class FlowGame : ClassicVegasSlotsGame
        {
            private readonly Action<ContainerBuilder> _register;

            public FlowGame(IPlatform platform, GoogleMainActivity activity, Action<ContainerBuilder> register) : base(platform, new AndroidApplicationExit(activity), new GoogleBootstrapper(activity))
            {
                _register = register;
            }

            public override void RegisterGameModules(ContainerBuilder builder)
            {
                base.RegisterGameModules(builder);
                builder.RegisterType<BlankLoadingUI>().As<ILoadingUI>();
                _register?.Invoke(builder);
            }
        }

        private sealed class BlankLoadingUI : ILoadingUI
        {
            private readonly global::Evtero.Game _game;

            public BlankLoadingUI(global::Evtero.Game game)
            {
                _game = game;
            }

            public Task<LoadingScreenContract> CreateAndInitializeLoadingScreen()
            {
                return Task.FromResult<LoadingScreenContract>(new BlankLoadingScreen(new SceneObject(_game)));
            }

            public Popup<bool> CreateAndInitialize_RenvatraUpdateAvailablePopupAsMandatory()
            {
                throw new NotSupportedException();
            }
        }

        private sealed class BlankLoadingScreen : LoadingScreenContract
        {
            public BlankLoadingScreen(SceneObject root) : base(root, null)
            {
            }

            public override void BackToLobbyLabel_ShowElement()
            {
            }

            public override void SetProgress(bool visible, int progress)
            {
            }
        }

        /// <summary>
        /// The loading overlay without its scene: nothing is shown.
        /// </summary>
        internal sealed class BlankOverlays : IOverlayFactory, IDisposable
        {
            public IDisposable Show(IViewContext viewContext) => this;
            public void Dispose() { }
        }

        private sealed class CreatedControllers : Target
        {
            public readonly List<string> Names = new List<string>();

            public CreatedControllers() : base(null)
            {
            }

            public override void Write(Entry entry, IFormatter formatter)
            {
                lock (Names)
                {
                    if (entry.Tag == "ControllerFactory" && entry.Message.StartsWith("Creating '"))
                    {
                        Names.Add(entry.Message.Split('\'')[1]);
                    }
                    else if (entry.Message != null && entry.Message.StartsWith("LoadController result "))
                    {
                        Names.Add(entry.Message);
                    }
                }
            }

            public override void Write(string content)
            {
            }
        }

        /// <summary>
        /// Runs the app (the launcher activity given, and the game createGame makes) until onFrame
        /// answers true or the time is up, and gives the controllers created on the way in their
        /// order. register adds to the game's registrations, addAssets to the assets folder and
        /// editConfig to the package's settings; signedIn is handed each signed-in scope as it begins.
        /// </summary>
        internal static List<string> RunApp(int serverPort, Func<TelraniaSlotsGame, List<string>, bool> onFrame,
            GoogleMainActivity activity = null, Func<IPlatform, GoogleMainActivity, TelraniaSlotsGame> createGame = null,
            Action<ContainerBuilder> register = null, Action<string> addAssets = null, Action<ILifetimeScope> signedIn = null,
            Func<string, string> editConfig = null)
        {
            var root = Path.Combine(Path.GetTempPath(), "rootflow-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "assets"));
            var package = Path.Combine(root, "assets", "solmetor-package.zip");
            ZipFile.CreateFromDirectory(Path.Combine(ArenaKit.RepoRoot, "010_BRITEVEX/Assets/solmetor-package"), package);
            using (var zip = ZipFile.Open(package, ZipArchiveMode.Update))
            {
                var entry = zip.GetEntry("DynamicConfig/Prod.yml");
                string yml;
                using (var reader = new StreamReader(entry.Open()))
                {
                    yml = (editConfig ?? (c => c))(reader.ReadToEnd().Replace("127.0.0.1:17014", "127.0.0.1:" + serverPort));
                }
                entry.Delete();
                using (var writer = new StreamWriter(zip.CreateEntry("DynamicConfig/Prod.yml").Open()))
                {
                    writer.Write(yml);
                }
            }
            addAssets?.Invoke(Path.Combine(root, "assets"));

            var previous = SynchronizationContext.Current;
            var looper = new ThreadSyncContext();
            looper.AssignThread();
            SynchronizationContext.SetSynchronizationContext(looper);
            var created = new CreatedControllers();
            try
            {
                var application = new GoogleApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                application.OnCreate();
                LogManager.Default.Config.AddTarget(LogLevel.Trace, LogLevel.Fatal, created);
                var apk = Path.Combine(AppContext.BaseDirectory, application.PackageName + ".apk");
                if (!File.Exists(apk))
                {
                    using (var zip = ZipFile.Open(apk, ZipArchiveMode.Create))
                    {
                        zip.CreateEntryFromFile(package, "assets/solmetor-package.zip");
                    }
                }
                if (Directory.Exists(application.FilesDir.AbsolutePath))
                {
                    Directory.Delete(application.FilesDir.AbsolutePath, true);
                }

                activity = activity ?? new GoogleMainActivity();
                activity.Intent = new Intent(Intent.ActionMain);
                var instrumentation = new Instrumentation();
                instrumentation.CallActivityOnCreate(activity, null);
                instrumentation.CallActivityOnStart(activity);
                instrumentation.CallActivityOnResume(activity);
                using (var platform = new NullPlatform(activity.CreatePlatformOptions(), root, new DisplayMode(1280, 720, ScreenOrientation.LandscapeLeft, 8)))
                using (var game = createGame != null ? createGame(platform, activity) : new FlowGame(platform, activity, register))
                {
                    Guard.Initialize(platform.GameThreadEnvironment);
                    var started = DateTime.Now;
                    var view = (NullGameView)platform.GameView;
                    var watching = false;
                    view.EndFrame += () =>
                    {
                        looper.Process();
                        if (signedIn != null && !watching && game.Bootstrapper.Container != null)
                        {
                            watching = true;
                            game.Bootstrapper.Container.ChildLifetimeScopeBeginning += (s, e) =>
                            {
                                if (GameScope.Authenticated.Equals(e.LifetimeScope.Tag))
                                {
                                    signedIn(e.LifetimeScope);
                                }
                            };
                        }
                        lock (created.Names)
                        {
                            if (onFrame(game, created.Names) || DateTime.Now - started > TimeSpan.FromSeconds(60))
                            {
                                view.Exit();
                            }
                        }
                    };
                    game.Run();
                    instrumentation.CallActivityOnPause(activity);
                    instrumentation.CallActivityOnStop(activity);
                    instrumentation.CallActivityOnDestroy(activity);
                }
            }
            finally
            {
                Guard.Initialize(null);
                SynchronizationContext.SetSynchronizationContext(previous);
                Directory.Delete(root, true);
            }
            return created.Names;
        }

        /// <summary>
        /// Runs the app until the load has the server's features, and hands the signed-in scope to
        /// atTheLoad.
        /// </summary>
        private static void RunToTheLoad(global::GameServer.Server server, Action<ILifetimeScope> atTheLoad)
        {
            ILifetimeScope authScope = null;
            RunApp(server.Start(0), (game, names) =>
            {
                if (!names.Contains("LoadController") || authScope.Resolve<GameSession>().Features == null)
                {
                    return false;
                }
                atTheLoad(authScope);
                return true;
            }, signedIn: scope => authScope = scope);
        }

        [Fact]
        public void TheSignedInScopeResolvesTheGamesServicesAndTheLobbysControllersWhichStopOnlyAtTheirOwnScenes()
        {
            using (var server = new global::GameServer.Server())
            {
                object[] resolved = null;
                AgeGateControllerBase gate = null;
                ILikeUsService likeUs = null;
                var stops = new Dictionary<string, Exception>();
                RunToTheLoad(server, authScope =>
                {
                    resolved = new[]
                    {
                        typeof(PaymentFlow), typeof(PaymentPopups), typeof(BannerFactory), typeof(FeatureWidget),
                        typeof(PiggyTopPanelController), typeof(TooltipNotificationController), typeof(ICustomSoundModel<LobbySound>)
                    }.Select(authScope.Resolve).ToArray();
                    gate = authScope.Resolve<AgeGateControllerBase>();
                    likeUs = authScope.Resolve<ILikeUsService>();

                    var factory = authScope.Resolve<ControllerFactory>();
                    Action<string, Action> run = (name, step) =>
                    {
                        stops[name] = null;
                        try
                        {
                            step();
                        }
                        catch (Exception e)
                        {
                            stops[name] = e;
                        }
                    };
                    run("lobby", () => factory.CreateEx<LobbyController>(authScope));
                    run("top panel", () => factory.CreateEx<TopPanelController>(authScope));
                    run("scroll", () => factory.CreateEx<LobbyScrollController>(authScope));
                    run("in-app messages", () => factory.CreateEx<InAppMessageController>(authScope).Build());
                    run("settings", () => factory.CreateEx<SettingsPopupController>(authScope).Build());
                    run("about", () => factory.CreateEx<AboutPopupController>(authScope).Build());
                    run("promotions", () => authScope.Resolve<PromotionService>().WatchPromotions());
                    run("banners", () => authScope.Resolve<BannerFactory>().Create());
                });

                Assert.All(resolved, Assert.NotNull);
                Assert.IsType<SOLMETORAgeGateController>(gate);
                // The stand-in offers the like-us feature: the working prompt.
                Assert.IsType<LikeUsService>(likeUs);
                Assert.All(new[] { "lobby", "top panel", "scroll", "in-app messages", "promotions" }, name => Assert.Null(stops[name]));
                Assert.Contains("sceneSettings", Assert.IsType<ResourceException>(stops["settings"]).Message);
                Assert.Contains("sceneAbout", Assert.IsType<ResourceException>(stops["about"]).Message);
                Assert.Contains("UI/Lobby", Assert.IsType<ResourceException>(stops["banners"]).Message);
            }
        }

        [Fact]
        public void WithoutTheServersLikeUsFeatureTheLikeUsPromptIsTheStub()
        {
            using (var server = new global::GameServer.Server())
            {
                server.Features.Remove((int)GameFeature.LikeUsFacebook);
                ILikeUsService likeUs = null;
                RunToTheLoad(server, authScope => likeUs = authScope.Resolve<ILikeUsService>());

                Assert.IsType<LikeUsServiceStub>(likeUs);
            }
        }

        [Fact]
        public void InitAgeGateLoginAndLoadRunInOrderAndAFailedLoadReturnsToLogin()
        {
            using (var server = new global::GameServer.Server())
            {
                var steps = RunApp(server.Start(0), (game, names) =>
                {
                    if (names.Contains("LoadController"))
                    {
                        server.Stop();
                    }
                    return names.Count(n => n == "LoginController") == 2;
                });

                Assert.Equal(new[]
                {
                    "RootController", "InitializeController", "StageConfigurationController", "PostInitConfigurationController",
                    "RemoteResourcesConfigurationController", "RemoteAssetsConfigurationController", "AgeGateControllerBase",
                    "LoginController", "LoadController", "LoadController result ConnectionError", "LoginController"
                }, steps);
            }
        }
    }
}
