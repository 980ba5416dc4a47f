// The Android host's part, since Android can't run here. Like Android, it creates the app's
// Application and launcher activity (found by their attributes), runs the main thread's message
// loop and calls their lifecycle in Android's order; as no GL surface exists, it has the activity
// create its game on the engine's null platform over the app's assets and runs frames until it is
// stopped: Ctrl+C, or --frames N / --seconds S. --link URL starts the app through that link.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Evtero;
using Evtero.Platform;
using Evtero.Platform.Android;
using Evtero.Platform.Null;
using XLog;

namespace Host
{
    public static class Program
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("Host");

        public static int Main(string[] args)
        {
            var frames = 0;
            var seconds = 0.0;
            string link = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--frames": frames = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--seconds": seconds = double.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--link": link = args[i + 1]; break;
                    default: throw new ArgumentException("Unknown option " + args[i]);
                }
            }

            var looper = new ThreadSyncContext();
            looper.AssignThread();
            SynchronizationContext.SetSynchronizationContext(looper);

            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
            var app = Assembly.Load(new AssemblyName("BRITEVEX"));
            var applicationType = app.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            var launcherType = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

            Log.Info("Application {0}: OnCreate", applicationType.FullName);
            var application = (Application)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            LogManager.Default.Config.AddTarget(LogLevel.Trace, LogLevel.Fatal, new ConsoleTarget());

            var activity = (AndroidActivity)Activator.CreateInstance(launcherType);
            activity.Intent = link == null
                ? application.PackageManager.GetLaunchIntentForPackage(application.PackageName)
                : new Intent(Intent.ActionView, Android.Net.Uri.Parse(link));
            Log.Info("Activity {0}: OnCreate, OnStart, OnResume with {1}", launcherType.FullName, activity.Intent);
            var instrumentation = new Instrumentation();
            instrumentation.CallActivityOnCreate(activity, null);
            instrumentation.CallActivityOnStart(activity);
            instrumentation.CallActivityOnResume(activity);
            activity.OnWindowFocusChanged(true);
            looper.Process();

            var root = AppContext.BaseDirectory;
            Log.Info("Platform: null platform over {0}assets", root);
            var platform = new NullPlatform(activity.CreatePlatformOptions(), root, new DisplayMode(1280, 720, ScreenOrientation.LandscapeLeft, 8));
            var game = activity.CreateGame(platform);
            Log.Info("Game {0} created; running frames", game.GetType().FullName);

            var stopRequested = false;
            var stopping = false;
            var count = 0;
            var clock = Stopwatch.StartNew();
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stopRequested = true;
            };
            ((NullGameView)platform.GameView).EndFrame += () =>
            {
                looper.Process();
                count++;
                if (!stopping && (stopRequested || (frames > 0 && count >= frames) || (seconds > 0 && clock.Elapsed.TotalSeconds >= seconds)))
                {
                    stopping = true;
                    Log.Info("Stopping after {0} frames", count);
                    game.Terminate();
                }
            };

            var exitCode = 0;
            try
            {
                game.Run();
            }
            catch (Exception ex)
            {
                Log.Fatal("The game failed", ex);
                exitCode = 1;
            }
            Log.Info("Game stopped after {0} frames in {1:0.0} s", count, clock.Elapsed.TotalSeconds);

            Log.Info("Activity: OnPause, OnStop, OnDestroy");
            instrumentation.CallActivityOnPause(activity);
            instrumentation.CallActivityOnStop(activity);
            instrumentation.CallActivityOnDestroy(activity);
            looper.Process();
            game.Dispose();
            platform.Dispose();
            return exitCode;
        }

        private sealed class ConsoleTarget : Target
        {
            public ConsoleTarget() : base(null)
            {
            }

            public override void Write(string content)
            {
                Console.WriteLine(content);
            }
        }
    }
}
