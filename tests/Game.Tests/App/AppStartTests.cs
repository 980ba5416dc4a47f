using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Autofac;
using Core.Device.Sensors;
using Core.Storage;
using Evtero;
using Evtero.Platform;
using Evtero.Platform.Null;
using BRITEVEX.Android;
using BRITEVEX.Android.Common;
using BRITEVEX.Arena;
using BRITEVEX.Arena.Init;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Deeplinking;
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
        /// the root controller opens and the package lacks (the game's scenes are not bundled).
        /// </summary>
        private static void RunApp(Intent intent, Func<RunningApp, bool> onFrame)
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
    }
}
