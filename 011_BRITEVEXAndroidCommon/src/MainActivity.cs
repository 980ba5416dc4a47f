/*
 * Base activity that republishes each Android lifecycle callback twice: first as a push on an
 * AndroidEventAggregator stream, then as a plain C# event. It forwards the application-wide pause
 * and resume signals from MainApplication into the game's event aggregator. It also keeps the
 * orientation lock observer in step with the system auto-rotate setting and routes incoming
 * intents to the subclass's HandleIntent. Subclasses must assign _game and then call
 * InitListeners, so that the launch intent is handled once the game reports it has launched.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Facebook;
using Facebook.XA;
using InAppPurchases.Android.Common;
using Evtero;
using Evtero.Platform.Android;
using Evtero.Src.Utils;
using BRITEVEX.Arena;
using BRITEVEX.Shared;
using ActivityResult = Android.App.Result;

namespace BRITEVEX.Android.Common
{
    public abstract class MainActivity
        : AndroidActivity
          , IActivityLifecycle
          , IActivity
    {
        #region Fields

        private AndroidBootstrapperBase _bootstrapper;

        /// <summary>
        /// Assigned by subclasses and may be null before that, which is why the pause and resume
        /// forwarders use null-conditional access.
        /// </summary>
        protected TelraniaSlotsGame _game;

        /// <summary>
        /// Created in OnCreate and disposed in OnDestroy, which unregisters its content observer.
        /// </summary>
        private OrientationLockObserver _orientationLockObserver;

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Receives intents delivered to the running activity and, once the game has launched, the
        /// activity's own Intent.
        /// </summary>
        protected abstract void HandleIntent(Intent intent);

        #endregion

        #region Public Events

        /// <summary>
        /// Each event starts with an empty handler, so raising it never needs a null check.
        /// </summary>
        public event Action<Bundle> Created = c => { };
        public event Action Stopped = () => { };
        public event Action Started = () => { };
        public event Action Resumed = () => { };
        public event Action Paused = () => { };
        public event Action Destroyed = () => { };
        public event Action<int, ActivityResult, Intent> Resulted = (c, e, f) => { };
        public event Action<Bundle> StateSaved = c => { };

        #endregion

        #region Public Properties

        public AndroidEventAggregator EventAggregator { get; private set; }

        protected AndroidBootstrapperBase Bootstrapper { get { return _bootstrapper; } set { _bootstrapper = value; } }

        #endregion

        #region Explicit Interface Properties

        public Activity Activity { get { return this; } }

        #endregion

        #region Protected and Internal Methods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            EventAggregator = new AndroidEventAggregator();
            // The aggregator has to exist before the other lifecycle methods run, because they
            // push to it without checking.
            EventAggregator.OnCreate.OnNext(Tuple.Create<Activity, Bundle>(this, bundle));

            var application = (MainApplication)Application;
            // These subscriptions are removed again in OnDestroy, so the application does not keep
            // a destroyed activity reachable through its events.
            application.Paused += OnApplicationPaused;
            application.Resumed += OnApplicationResumed;

            Created(bundle);

            // The handler is bound to the main looper, so auto-rotate setting changes are
            // delivered on the UI thread.
            _orientationLockObserver = new OrientationLockObserver(new Handler(Looper.MainLooper), this);
        }

        private void OnApplicationPaused()
        {
            _game?.EventAggregator.AppPaused.OnNext(Evtero.Unit.Nothing);
        }

        private void OnApplicationResumed()
        {
            _game?.EventAggregator.AppResumed.OnNext(Evtero.Unit.Nothing);
        }

        protected override void OnStart()
        {
            base.OnStart();

            EventAggregator.OnStart.OnNext(Unit.Nothing);

            // Applied again on every start because the lock setting or the device's rotation may
            // have changed while the activity was stopped.
            _orientationLockObserver.ApplyRequestedOrientation();

            Started();
        }

        protected override void OnDestroy()
        {
            var application = (MainApplication)Application;
            application.Paused -= OnApplicationPaused;
            application.Resumed -= OnApplicationResumed;
            ((Java.Lang.Object) _orientationLockObserver).Dispose();

            base.OnDestroy();

            EventAggregator.OnDestroy.OnNext(Unit.Nothing);

            Destroyed();
        }

        protected override void OnResume()
        {
            // MainApplication registers its lifecycle callbacks only from Ice Cream Sandwich on,
            // so on older versions each activity resume and pause raises the application-level
            // signal directly.
            if (Build.VERSION.SdkInt < BuildVersionCodes.IceCreamSandwich)
            {
                OnApplicationResumed();
            }

            base.OnResume();

            EventAggregator.OnResume.OnNext(Unit.Nothing);

            Resumed();
        }

        protected override void OnPause()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.IceCreamSandwich)
            {
                OnApplicationPaused();
            }

            base.OnPause();

            EventAggregator.OnPause.OnNext(Unit.Nothing);

            Paused();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            StateSaved(outState);
        }

        protected override void OnStop()
        {
            base.OnStop();

            EventAggregator.OnStop.OnNext(Unit.Nothing);

            Stopped();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            EventAggregator.OnNewIntent.OnNext(intent);

            // The aggregator sees the intent before the subclass handles it.
            HandleIntent(intent);
        }

        protected override void OnActivityResult(int requestCode, ActivityResult resultCode, Intent data)
        {
            // The request code, result code and data reach Resulted subscribers unchanged.
            Resulted(requestCode, resultCode, data);
        }

        #endregion

        #region Public Methods and Operators

        public override AndroidPlatformOptions CreatePlatformOptions()
        {
            return new AndroidPlatformOptions();
        }

        protected void InitListeners()
        {
            // Requires _game to be set, because it dereferences _game and its platform before
            // subscribing.
            Guard.Initialize(_game.Platform.GameThreadEnvironment);

            _game.EventAggregator.Launched.Subscribe(_ => OnGameLaunched());
        }

        private void OnGameLaunched()
        {
            // Intent here is the activity's Intent property, normally the one that launched it.
            HandleIntent(Intent);
        }

        #endregion
    }
}
