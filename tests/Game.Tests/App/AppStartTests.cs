using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Autofac;
using Com.OneSignal;
using Communicator.Core;
using Core.Device.Sensors;
using Core.Storage;
using Evtero;
using Evtero.Platform;
using Evtero.Platform.Null;
using BRITEVEX.Android;
using BRITEVEX.Android.Common;
using BRITEVEX.Android.Common.Notifications;
using BRITEVEX.Android.Galmeria;
using BRITEVEX.Arena;
using BRITEVEX.Arena.Init;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Deeplinking;
using BRITEVEX.Shared.Notifications;
using BRITEVEX.Shared.OneSignal;
using BRITEVEX.Shared.Settings;
using SF.Common.Env;
using SF.Common.OgOmg;
using SOLMETOR;
using Xunit;

namespace Game.Tests.App
{
    /// <summary>
    /// Alone, as the started game opens the automation server's ports.
    /// </summary>
    [CollectionDefinition("App start", DisableParallelization = true)]
    public class AppStartCollection
    {
    }

    /// <summary>
    /// The program's own start as the host drives it: the application, the launcher activity
    /// through OnCreate, OnStart and OnResume, and the activity's game on the null platform.
    /// </summary>
    [Collection("App start")]
    public class AppStartTests
    {
        private sealed class RunningApp
        {
            public GoogleMainActivity Activity;
            public Instrumentation Instrumentation;
            public NullPlatform Platform;
            public TelraniaSlotsGame Game;
        }

        /// <summary>
        /// Starts the app with the intent and runs frames, calling onFrame after each, until it
        /// returns true or a limit is reached. The bundled package gets the Game/Common folder that
        /// the root controller opens and the package lacks (the game's scenes are not bundled), and
        /// its settings as editConfig makes them.
        /// </summary>
        private static void RunApp(Intent intent, Func<RunningApp, bool> onFrame, Func<string, string> editConfig = null)
        {
            var previous = SynchronizationContext.Current;
            var looper = new ThreadSyncContext();
            looper.AssignThread();
            SynchronizationContext.SetSynchronizationContext(looper);
            var root = Path.Combine(Path.GetTempPath(), "app-start-" + Guid.NewGuid().ToString("N"));
            try
            {
                var application = new GoogleApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                application.OnCreate();
                var bundled = Path.Combine(AppContext.BaseDirectory, "assets", "solmetor-package.zip");
                var apk = Path.Combine(AppContext.BaseDirectory, application.PackageName + ".apk");
                if (!File.Exists(apk))
                {
                    using (var zip = ZipFile.Open(apk, ZipArchiveMode.Create))
                    {
                        zip.CreateEntryFromFile(bundled, "assets/solmetor-package.zip");
                    }
                }
                if (Directory.Exists(application.FilesDir.AbsolutePath))
                {
                    Directory.Delete(application.FilesDir.AbsolutePath, true);
                }

                var package = Path.Combine(root, "assets", "solmetor-package.zip");
                Directory.CreateDirectory(Path.GetDirectoryName(package));
                File.Copy(bundled, package);
                using (var zip = ZipFile.Open(package, ZipArchiveMode.Update))
                {
                    zip.CreateEntry("Game/Common/.keep");
                    if (editConfig != null)
                    {
                        var config = zip.GetEntry("DynamicConfig/Prod.yml");
                        string yaml;
                        using (var reader = new StreamReader(config.Open()))
                        {
                            yaml = reader.ReadToEnd();
                        }
                        config.Delete();
                        using (var writer = new StreamWriter(zip.CreateEntry("DynamicConfig/Prod.yml").Open()))
                        {
                            writer.Write(editConfig(yaml));
                        }
                    }
                }

                var app = new RunningApp { Activity = new GoogleMainActivity { Intent = intent }, Instrumentation = new Instrumentation() };
                app.Instrumentation.CallActivityOnCreate(app.Activity, null);
                app.Instrumentation.CallActivityOnStart(app.Activity);
                app.Instrumentation.CallActivityOnResume(app.Activity);
                using (app.Platform = new NullPlatform(app.Activity.CreatePlatformOptions(), root, new DisplayMode(1280, 720, ScreenOrientation.LandscapeLeft, 8)))
                using (app.Game = (TelraniaSlotsGame)app.Activity.CreateGame(app.Platform))
                {
                    var frames = 0;
                    var view = (NullGameView)app.Platform.GameView;
                    view.EndFrame += () =>
                    {
                        looper.Process();
                        if (onFrame(app) || ++frames == 600)
                        {
                            view.Exit();
                        }
                    };
                    try
                    {
                        app.Game.Run();
                    }
                    finally
                    {
                        app.Instrumentation.CallActivityOnPause(app.Activity);
                        app.Instrumentation.CallActivityOnStop(app.Activity);
                        app.Instrumentation.CallActivityOnDestroy(app.Activity);
                    }
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// Checked as the game has started, before the init screen has read the config: nothing may
        /// ask for the config before it is registered.
        /// </summary>
        [Fact]
        public void TheLauncherActivityCreatesTheGameWhoseContainerHoldsWhatTheFirstScreensNeed()
        {
            global::Evtero.Game game = null;
            object[] resolved = null;
            string filesDir = null, settingsDir = null;
            RunApp(new Intent(Intent.ActionMain), app =>
            {
                var container = app.Game.Bootstrapper.Container;
                if (container == null)
                {
                    return false;
                }
                filesDir = app.Activity.FilesDir.AbsolutePath;
                settingsDir = container.ResolveNamed<IDirectory>("SettingsDirectory").Path;
                game = container.Resolve<global::Evtero.Game>();
                using (var scope = container.BeginLifetimeScope())
                {
                    resolved = new object[]
                    {
                        scope.Resolve<IDeviceInfo>(), scope.Resolve<IIdService>(), scope.Resolve<IApplicationMarketplace>(),
                        scope.Resolve<IAccelerometerFactory>(), scope.Resolve<IFbSession>(),
                        scope.Resolve<RootController>(), scope.Resolve<InitializeController>(), scope.Resolve<StageConfigurationController>()
                    };
                }
                return true;
            });

            Assert.IsType<ClassicVegasSlotsGame>(game);
            Assert.IsType<GoogleBootstrapper>(((TelraniaSlotsGame)game).Bootstrapper);
            Assert.StartsWith(filesDir, settingsDir);
            Assert.IsType<GoogleDeviceInfo>(resolved[0]);
            Assert.IsType<AndroidIdService>(resolved[1]);
            Assert.All(resolved, Assert.NotNull);
        }

        [Fact]
        public void ADeepLinkIntentReachesTheDeeplinkingService()
        {
            var subscribed = false;
            var launched = false;
            var added = 0;
            RunApp(new Intent(Intent.ActionMain), app =>
            {
                if (app.Game.ControllerContext == null)
                {
                    return false;
                }
                if (!subscribed)
                {
                    subscribed = true;
                    app.Game.EventAggregator.LaunchedReplay.Subscribe(_ => launched = true);
                    app.Game.Bootstrapper.Container.Resolve<DeeplinkingService>().DeeplinkAdded += () => added++;
                    return false;
                }
                if (!launched)
                {
                    return false;
                }
                app.Instrumentation.CallActivityOnNewIntent(app.Activity, new Intent(Intent.ActionView, Android.Net.Uri.Parse("classicvegasslots://open?coupon_token=abc")));
                return true;
            });

            Assert.Equal(1, added);
        }

        /// <summary>
        /// Runs the app with its game server at a listener that never answers, and calls onFrame
        /// from the frame where the login has set the notifications setting and waits for the
        /// server, until it returns true.
        /// </summary>
        private static void RunAppAtLogin(Func<RunningApp, bool> onFrame, Func<string, string> editConfig = null)
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            try
            {
                var address = "127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port;
                RunApp(new Intent(Intent.ActionMain), app =>
                {
                    var container = app.Game.Bootstrapper.Container;
                    return container != null && container.Resolve<AppSettings>().NotificationsEnabled.HasValue && onFrame(app);
                }, config => (editConfig ?? (c => c))(config.Replace("127.0.0.1:17014", address)));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// Started as the load starts it (the load opens the loading screen's engine scene first,
        /// which is not in the repository).
        /// </summary>
        private static INotificationService StartPushService(RunningApp app)
        {
            var service = app.Game.Bootstrapper.Container.Resolve<INotificationService>();
            service.Initialize();
            return service;
        }

        private static List<DeeplinkBase> TakeDeeplinks(RunningApp app)
        {
            var links = new List<DeeplinkBase>();
            app.Game.Bootstrapper.Container.Resolve<DeeplinkingService>().ProcessLinks(link =>
            {
                links.Add(link);
                return Task.FromResult(true);
            }).Wait();
            return links;
        }

        [Fact]
        public void TheBundledPushServiceOutlivesAPauseAndResumeAndQueuesAPushedCouponAsADeepLink()
        {
            INotificationService service = null;
            List<DeeplinkBase> links = null;
            var paused = false;
            RunAppAtLogin(app =>
            {
                if (service == null)
                {
                    service = StartPushService(app);
                    app.Game.EventAggregator.AppPaused.Subscribe(_ => paused = true);
                    app.Instrumentation.CallActivityOnPause(app.Activity);
                    return false;
                }
                if (!paused)
                {
                    return false;
                }
                app.Instrumentation.CallActivityOnResume(app.Activity);
                var push = new Intent(NotificationConstants.GetIntentPushMessage(app.Activity));
                push.PutExtra(Constants.GalmeriaPushCouponKey, "classicvegasslots://open?coupon_token=abc");
                app.Activity.SendOrderedBroadcast(push, null);
                links = TakeDeeplinks(app);
                return true;
            });

            Assert.IsType<AndroidGalmeriaService>(service);
            Assert.Equal("abc", Assert.IsType<CouponDeeplink>(Assert.Single(links)).CouponToken);
        }

        [Fact]
        public void WithOneSignalChosenAnOpenedNotificationsCouponIsQueuedAsADeepLink()
        {
            INotificationService service = null;
            List<DeeplinkBase> links = null;
            var notification = new OSNotification();
            notification.payload.additionalData[Constants.OneSignalPushCouponKey] = "classicvegasslots://open?coupon_token=abc";
            RunAppAtLogin(app =>
            {
                if (service == null)
                {
                    service = StartPushService(app);
                    return false;
                }
                // The service hands the SDK its handlers on a later turn of the game thread.
                OneSignal.Deliver(notification);
                links = TakeDeeplinks(app);
                return links.Count > 0;
            }, config => config.Replace("use_one_signal: false", "use_one_signal: true"));

            Assert.IsType<OneSignalService>(service);
            Assert.Equal("abc", Assert.IsType<CouponDeeplink>(Assert.Single(links)).CouponToken);
        }

        [Fact]
        public void PauseSchedulesTheBonusRemindersAndResumeCancelsThem()
        {
            var alarms = (AlarmManager)Application.Context.GetSystemService(Context.AlarmService);
            int scheduled = 0, left = 0;
            bool started = false, paused = false;
            RunAppAtLogin(app =>
            {
                if (!started)
                {
                    started = true;
                    app.Game.Bootstrapper.Container.Resolve<LocalNotificationsScheduler>().ScheduleBonusNotification(
                        new BonusModel { ReadyTime = DateTime.Now.AddHours(1) }, LoginMode.Standalone, null);
                    app.Game.EventAggregator.AppPaused.Subscribe(_ => paused = true);
                    app.Instrumentation.CallActivityOnPause(app.Activity);
                    return false;
                }
                if (!paused)
                {
                    return false;
                }
                scheduled = alarms.Count;
                app.Instrumentation.CallActivityOnResume(app.Activity);
                left = alarms.Count;
                return true;
            });

            Assert.Equal(4, scheduled);
            Assert.Equal(0, left);
        }
    }
}
