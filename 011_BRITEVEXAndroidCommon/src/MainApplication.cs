/*
 * Application class that sets up file logging and turns per-activity lifecycle callbacks into
 * application-wide Paused and Resumed events. On Ice Cream Sandwich and later it registers a
 * nested callback object that debounces activity pauses. A pause counts as going to the background
 * only if no activity resumes within a short delay, so moving between activities raises nothing.
 * MainActivity subscribes to Paused and Resumed and forwards them to the game. Subclasses create
 * and initialize the early bootstrapper through InitializeEarlyBootstrapper, which stores it in a
 * public field.
 */
using System;
using System.IO;
using Android.App;
using Android.OS;
using SF.Common.Logging;
using BRITEVEX.Arena;
using BRITEVEX.Arena.Bootstrap;
using BRITEVEX.Arena.Dev;
using BRITEVEX.Common.Shared;
using XLog;
using XLog.Targets;

namespace BRITEVEX.Android.Common
{
    public class MainApplication : Application
    {
        #region Constructors and Destructors

        public MainApplication(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        #endregion

        #region Public Events

        public event Action Paused = () => { };
        public event Action Resumed = () => { };

        #endregion

        #region Methods

        protected void InitializeEarlyBootstrapper(Func<EarlyBootstrapper> createEarlyBootstrapper)
        {
            // The field is assigned before Initialize runs, so code reached from Initialize can
            // already read it.
            EarlyBootstrapper = createEarlyBootstrapper();
            EarlyBootstrapper.Initialize();
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // This also assigns the static Log, which stays null until OnCreate has run.
            InitLogging();


            if (Build.VERSION.SdkInt >= BuildVersionCodes.IceCreamSandwich)
            {
                // The lifecycle callbacks API is missing before this version; there MainActivity
                // raises the pause and resume signals itself.
                RegisterActivityLifecycleCallbacks(new ActivityLifecycleCallbacks(this));
            }
        }


        protected virtual void OnResume()
        {
            Resumed();
        }

        protected virtual void OnPause()
        {
            Paused();
        }

        private static void InitLogging()
        {
            // Logs go to a file named Log in a Logs folder nested under the app's ApplicationData
            // folder.
            RenvatraLogConfigurator.StartLogging(
                layout =>
                    new
                        Target[]
                {
                    new SimpleFileTarget(
                        layout, Path.Combine(
                            System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                            "VegasDowntownSlots", "Logs"), "Log")
                });
            
            Log = LogManager.Default.GetLogger("AndroidCrashHandler");
        }

        #endregion

        #region Nested type: ActivityLifecycleCallbacks

        /// <summary>
        /// Decides foreground and background for the whole app from two flags: _paused records that
        /// the most recent activity callback was a pause, and _foreground holds the last state
        /// reported to the application. A pause posts a delayed check, and a resume cancels any
        /// pending check.
        /// </summary>
        private class ActivityLifecycleCallbacks : Java.Lang.Object, IActivityLifecycleCallbacks
        {
            /// <summary>
            /// Delay in milliseconds before a pause is treated as the app leaving the foreground.
            /// </summary>
            private const long CheckDelay = 500;
            private static readonly Logger Log = LogManager.Default.GetLogger("ActivityLifecycleCallbacks");

            private readonly MainApplication _application;
            private readonly Handler _handler;
            private bool _paused;
            private bool _foreground;
            private Java.Lang.Runnable _check;
            private DateTime _pausedTime;

            public ActivityLifecycleCallbacks(MainApplication application)
            {
                _application = application;

                // A Handler created without a looper binds to the current thread's looper, here
                // the thread running the application's OnCreate, so delayed checks run on that
                // thread.
                _handler = new Handler();
                _pausedTime = DateTime.UtcNow;
                // The app starts out as foreground, so the first activity resume logs "still in
                // foreground" and does not raise Resumed.
                _foreground = true;
                _paused = false;
            }

            public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
            {
                Log.Debug("OnActivityCreated: {0}", activity.ComponentName.ClassName);
            }

            public void OnActivityStarted(Activity activity)
            {
                Log.Debug("OnActivityStarted: {0}", activity.ComponentName.ClassName);
            }

            public void OnActivityResumed(Activity activity)
            {
                Log.Debug("OnActivityResumed: {0}", activity.ComponentName.ClassName);

                _paused = false;
                // wasForeground is true when the app had been marked as background, which is the
                // only case that raises Resumed.
                var wasForeground = !_foreground;
                _foreground = true;

                if (_check != null)
                {
                    // Cancelling the pending check means a pause followed by a resume within
                    // CheckDelay raises nothing; for example, activity A pauses at 0 ms, B resumes
                    // at 200 ms, and the 500 ms check never runs.
                    _handler.RemoveCallbacks(_check);
                }

                if (wasForeground)
                {
                    var time = DateTime.UtcNow - _pausedTime;
                    Log.Info("Application went foreground, sleep time = {0}", time);
                    _application.OnResume();
                }
                else
                {
                    Log.Info("Application is still in foreground");
                }
            }

            public void OnActivityPaused(Activity activity)
            {
                Log.Debug("OnActivityPaused: {0}", activity.ComponentName.ClassName);

                _paused = true;

                if (_check != null)
                {
                    _handler.RemoveCallbacks(_check);
                }

                // Each pause replaces any earlier pending check, so only the last pause in a burst
                // is evaluated.
                _handler.PostDelayed(
                    _check = new Java.Lang.Runnable(() =>
                    {
                        // Paused is raised only if the app is still paused after the delay and not
                        // already reported as background, so repeated pauses raise it once.
                        if (_foreground && _paused)
                        {
                            _foreground = false;

                            // OnActivityResumed subtracts this timestamp to log how long the app
                            // stayed in the background.
                            _pausedTime = DateTime.UtcNow;
                            Log.Debug("Application went background at {0}", _pausedTime);
                            _application.OnPause();
                        }
                        else
                        {
                            Log.Info("Application is still in foreground");
                        }
                    }), CheckDelay);
            }

            public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
            {
                Log.Debug("OnActivitySaveInstanceState: {0}", activity.ComponentName.ClassName);
            }

            public void OnActivityStopped(Activity activity)
            {
                Log.Debug("OnActivityStopped: {0}", activity.ComponentName.ClassName);
            }

            public void OnActivityDestroyed(Activity activity)
            {
                Log.Debug("OnActivityDestroyed: {0}", activity.ComponentName.ClassName);
            }

            protected override void Dispose(bool disposing)
            {
                // The pending check is removed first so it cannot run after the handler is
                // disposed.
                if (disposing)
                {
                    if (_check != null)
                    {
                        _handler.RemoveCallbacks(_check);
                    }

                    _handler.Dispose();
                }
            }
        }

        #endregion

        public EarlyBootstrapper EarlyBootstrapper;
        protected static Logger Log;
    }
}
