using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Autofac;
using Com.OneSignal;
using Communicator.Core;
using Core.Device.Sensors;
using Core.Storage;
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
            public TelraniaSlotsGame Game;
        }

        /// <summary>
        /// Starts the app as the launcher activity creates it, with its game server at a listener
        /// that never answers and its settings as editConfig makes them, and runs frames, calling
        /// onFrame after each, until it returns true or the time is up.
        /// </summary>
        private static void RunApp(Func<RunningApp, bool> onFrame, Func<string, string> editConfig = null)
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            try
            {
                var app = new RunningApp { Activity = new GoogleMainActivity(), Instrumentation = new Instrumentation() };
                Arena.RootFlowTests.RunApp(((IPEndPoint)server.LocalEndpoint).Port, (game, names) =>
                {
                    app.Game = game;
                    return onFrame(app);
                }, app.Activity, (platform, activity) => (TelraniaSlotsGame)activity.CreateGame(platform), editConfig: editConfig);
            }
            finally
            {
                server.Stop();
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
            RunApp(app =>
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
            RunApp(app =>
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
        /// Runs the app, and calls onFrame from the frame where the login has set the notifications
        /// setting and waits for the server, until it returns true.
        /// </summary>
        private static void RunAppAtLogin(Func<RunningApp, bool> onFrame, Func<string, string> editConfig = null)
        {
            RunApp(app =>
            {
                var container = app.Game.Bootstrapper.Container;
                return container != null && container.Resolve<AppSettings>().NotificationsEnabled.HasValue && onFrame(app);
            }, editConfig);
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
