/*
 * Base game type that drives the application lifecycle. OnInitialize shows the splash, awaits
 * bootstrapper initialization, resolves services, calls Start and then publishes Launched on the
 * event aggregator. Pause, resume, close and space-key events are published only after
 * initialization and, for pause and resume, only on a real state change. Deeplinks that arrive
 * before initialization are held in one pending slot and replayed once startup finishes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Autofac;
using Evtero;
using Evtero.Components;
using Evtero.Ext;
using Evtero.Platform;
using Evtero.Scene.V2;
using Evtero.Utils;
using RemoteResources;
using SF.Common;
using SF.Common.Logging;
using SF.Common.Resources;
using SF.Common.Screen;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Deeplinking;
using BRITEVEX.Shared.Settings;
using XLog;
using Game = Evtero.Game;
using Unit = Evtero.Unit;

namespace BRITEVEX.Arena
{
    public abstract class TelraniaSlotsGame : SlotsGame
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("TelraniaSlotsGame");

        private readonly IApplicationExit _applicationExit;

	    private bool _initialized = false;

        private DeeplinkingService _deeplinkingService;
        /// <summary>
        /// Holds only the latest deeplink received before initialization; an earlier pending one is
        /// overwritten.
        /// </summary>
        private string _pendingDeeplink;
        
        private readonly ThreadWithContext _remoteResourcesThreadWithContext;
        private readonly ThreadWithContext _remoteAssetsThreadWithContext;
        
        private DebugConsoleComponent _debugConsoleComponent;

        public abstract void RegisterGameModules(ContainerBuilder builder);
        protected abstract void Start();
        protected abstract void Stop();
	    protected abstract Splash CreateSplash();

        private List<Splash> _splash = new List<Splash>();

        protected TelraniaSlotsGame(IPlatform platform, IApplicationExit applicationExit, BootstrapperBase bootstrapper) : base(platform)
        {
            _applicationExit = applicationExit;
            EventAggregator = new RootEventAggregator();
            Bootstrapper = bootstrapper;

            _remoteResourcesThreadWithContext = new ThreadWithContext();
            _remoteAssetsThreadWithContext = new ThreadWithContext();
        }

        public BootstrapperBase Bootstrapper { get; private set; }
        public ControllerFactory ControllerContext { get; private set; }
        public RootEventAggregator EventAggregator { get; private set; }

	    /// <summary>
	    /// Order matters here: services are resolved only after the bootstrapper container is
	    /// initialized, and _initialized is set before Launched is published and the pending
	    /// deeplink is replayed, so HandleDeeplink passes its initialization check.
	    /// </summary>
	    protected override async void OnInitialize()
	    {
            base.OnInitialize();
            EventStreaming.SendEvent(new LaunchedEvent());
            ShowSplash(); 

            await InitializeBootstrapper();

            _deeplinkingService = Bootstrapper.Container.Resolve<DeeplinkingService>();
            ControllerContext = Bootstrapper.Container.Resolve<ControllerFactory>();
	        Log.Trace("Call start");
            Start();

            _initialized = true;

            ((IObserver<Unit>) EventAggregator.Launched).OnNext(Unit.Nothing);
            Log.Trace("HandleDeeplink");
            HandleDeeplink(_pendingDeeplink);
        }

        /// <summary>
        /// Calls are removed by the compiler unless DEV_BUILD is defined. The component is resolved
        /// and initialized through TaskUtils.Run, then drawn above everything else via
        /// Int32.MaxValue.
        /// </summary>
        [Conditional("DEV_BUILD")]
        private async void ShowDebugConsole()
        {
            if (_debugConsoleComponent != null)
                return;

            _debugConsoleComponent = await
                TaskUtils.Run(
                    () =>
                    {
                        var consoleComponent = Bootstrapper.Container.Resolve<DebugConsoleComponent>();
                        consoleComponent.DrawOrder = Int32.MaxValue;
                        consoleComponent.Initialize();
                        return consoleComponent;
                    });

            Navigator.Root.AddChild(_debugConsoleComponent);
        }

        [Conditional("DEBUG")]
        void AddCharts()
        {
        }

        private Task InitializeBootstrapper()
	    {
            return Bootstrapper.Initialize(this, _remoteResourcesThreadWithContext, _remoteAssetsThreadWithContext);
	    }

	    protected override void OnTranslated(Evtero.Events.Event @event)
		{
			Navigator.Root.SendEvent(@event);
		}

        protected async void HandleBackButton()
        {
            if (!_initialized) return;

            // CancelLast returning false means nothing on the navigation stack was cancelled, so
            // the back press becomes a request to quit and the player is asked to confirm.
            bool shouldTerminate = !NavigationStack.CancelLast();
	        
            if( shouldTerminate )
	        {
	            shouldTerminate = await _applicationExit.PromptExit();
	        }

            if (shouldTerminate)
            {
                Terminate();
            }
        }

	    public async override void Terminate()
		{
            Log.Info("Terminate");
            // Closing listeners run on the game thread and are awaited before the base class
            // terminates.
            await TaskUtils.GetFactory(Platform.GameThreadEnvironment).StartNew(OnBeforeClose);
            base.Terminate();
		}

	    public bool HandleSpaceButton()
	    {
            // Before initialization the press counts as handled without notifying anyone.
            if (!_initialized) return true;

	        ((IObserver<Unit>)EventAggregator.SpaceKeyDown).OnNext(Unit.Nothing);

	        return NavigationStack.AcceptLast();
	    }

        protected override void Dispose(bool disposing)
        {
            // Teardown runs only after a completed initialization, since Stop, the splash list and
            // the container assume startup finished.
            if (disposing && _initialized == true)
            {
                Stop();
                // NOTE: remove splashes to correctly dispose

                foreach (var splash in _splash)
                {
                    RemoveComponent(splash, ComponentRemoveMode.DisposeAndResources);
                }

                _splash.Clear();

                Bootstrapper.Container.Dispose();
            }

            base.Dispose(disposing);
        }

	    // Implemented to prevent white screen
	    public void ShowSplash()
	    {
            Log.Info("Preparing splash...");

            // Existing splashes are only made visible again, so repeated calls never stack extra
            // splash components.
            if (_splash.Count > 0)
            {
                foreach (Splash splash in _splash)
                {
                    splash.Visible = true;
                }
                
                return;
            }


            // With more than one orientation the splash waits for the first projection change; the
            // handler detaches itself so it fires once.
            if (ScreenManager.Orientation == GameOrientation.Single)
                MakeSplash();
            else
                ScreenManager.ProjectionChanged += OnProjectionChanged;
            

            Log.Info("Splash ready!");
	    }

	    private void MakeSplash()
	    {
	        // w is the border in texels trimmed from each side; h is an extra column trimmed from
	        // the width except on 12x5 screens.
	        var w = 2;
	        var h = 1;

	        if (ScreenSettings.ScreenRatio.Type == AspectType.Ratio12X5)
	            h = 0;

            var perfectRes = new Size(ScreenManager.NormalizedScreenSize.Width, ScreenManager.NormalizedScreenSize.Height);

            var splash = CreateSplash();
            if (splash == null)
                return;

            splash.Initialize();

            // The crop is centered horizontally and anchored to the bottom. For example, a
            // 1100x800 texture on a 1024x768 screen with h = 1 gives noBorderW 1095, x 35,
            // noBorderH 796, y 28, and a source frame at (37, 30) sized 1024x768.
            var noBorderW = splash.TextureRenderer.Texture.Width - 2 * w - h + splash.TextureRenderer.Texture.Width%2;
            var noBorderH = splash.TextureRenderer.Texture.Height - 2*w;

            var x = (noBorderW - perfectRes.Width)/2;
            var y = noBorderH - perfectRes.Height;

            splash.TextureRenderer.SourceFrame = new Rectangle(x + w, y + w, perfectRes.Width, perfectRes.Height);

            // Negative draw order keeps the splash behind other components.
            splash.DrawOrder = -1;

            AddComponent(splash);

            _splash.Add(splash);
	    }

        private void OnProjectionChanged(RectangleF obj)
        {
            ScreenManager.ProjectionChanged -= OnProjectionChanged;
            MakeSplash();
        }

	    public void HideSplash()
	    {
            // Unsubscribing stops a projection change that arrives later from building a splash
            // after it was hidden.
            ScreenManager.ProjectionChanged -= OnProjectionChanged;

            foreach (Splash splash in _splash)
            {
                splash.Visible = false;
            }
	    }

	    public override void Pause()
        {
            // The flag is read before base.Pause so a repeated pause does not publish Paused a
            // second time.
            var isPreviouslyPaused = IsPaused;
            base.Pause();

            if (isPreviouslyPaused)
                return;

            if (_initialized == true)
            {
                ((IObserver<Unit>)EventAggregator.Paused).OnNext(Unit.Nothing);
            }
        }

        public override void Resume()
        {
            // Resumed is published only when the game was actually paused before this call.
            var isPreviouslyPaused = IsPaused;
            base.Resume();

            if (!isPreviouslyPaused)
                return;

            if (_initialized == true)
            {
                ((IObserver<Unit>)EventAggregator.Resumed).OnNext(Unit.Nothing);
            }
        }

	    public void OnBeforeClose()
		{
            if (_initialized == true)
            {
                ((IObserver<Unit>)EventAggregator.AppClosing).OnNext(Unit.Nothing);
            }
        }

	    public void HandleDeeplink(string deeplink)
	    {
	        if (string.IsNullOrEmpty(deeplink))
	        {
	            return;
	        }

	        // A deeplink arriving before startup or after disposal is stored for replay by
	        // OnInitialize, not dropped.
	        if (!_initialized || IsDisposed)
	        {
	            Log.Info("Game is not yet initialized or already disposed, saving pending deeplink");
	            _pendingDeeplink = deeplink;
	            return;
	        }

	        // The pending slot is cleared after the link is queued, so a replayed deeplink is not
	        // appended twice.
	        _deeplinkingService.AppendLink(deeplink, LinkType.Queued);
            _pendingDeeplink = null;
	    }
    }
}
