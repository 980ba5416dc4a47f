/*
 * Hosts the slot game on the platform. It registers its Autofac modules, builds a root controller
 * in Start and tears it down in Stop, and routes keyboard input. OnInitialize subscribes two
 * keyboard handlers that share the _spaceKeyUp flag, so a held Space dispatches a single key-down
 * event until a key-up resets the flag. Escape is handled on release, where it is accepted and
 * passed to the back-button handling. Stop unsubscribes both handlers and then stops and disposes
 * the root controller, so Start must have run before Stop.
 */
namespace SOLMETOR
{
    using Autofac;
    using SOLMETOR.Areas.Bonus;
    using SOLMETOR.Areas.Generic;
    using SOLMETOR.Modules;
    using global::Core.Controllers.Infra.Events;
    using Evtero;
    using Evtero.Components;
    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Input;
    using Evtero.Platform;
    using SF.Common;
    using SF.Common.Controllers.Infra;
    using SF.Common.Resources;
    using BRITEVEX.Arena;
    using BRITEVEX.Arena.Init;
    using BRITEVEX.Shared;

    public partial class ClassicVegasSlotsGame : RenvatraGame
    {
        private ControllerBase _rootController;

        /// <summary>
        /// Starts true. It is set false when a Space key-down is dispatched and back to true on any
        /// key-up, so repeated key-downs while Space stays down are dropped.
        /// </summary>
        private bool _spaceKeyUp = true;

        public ClassicVegasSlotsGame(IPlatform platform, IApplicationExit applicationExit, BootstrapperBase bootstrapper) : base(platform, applicationExit, bootstrapper)
        {
        }

        /// <summary>
        /// Adds the registrations of five game modules to the Autofac builder.
        /// </summary>
        public override void RegisterGameModules(ContainerBuilder builder)
        {
            ClassicVegasSlotsModule.Load(builder);
            ContorllersModule.Load(builder);
            ResourcesModule.Load(builder);
            BonusModule.Load(builder);
            GenericModule.Load(builder);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Runs after base initialization. The same two handlers are removed again in Stop.
            SubscribeOnKeyboard();
        }

        private void SubscribeOnKeyboard()
        {
            Platform.Keyboard.KeyDown += KeyboardOnKeyDown;
            Platform.Keyboard.KeyUp += KeyboardOnKeyUp;
        }

        private void KeyboardOnKeyUp(KeyEvent keyEvent)
        {
            _spaceKeyUp = true;
            // Escape acts on release, not on press, and the event is accepted before the
            // back-button handling runs.
            if (keyEvent.KeyCode == Keys.Escape)
            {
                keyEvent.Accept();
                HandleBackButton();
            }
        }

        private void KeyboardOnKeyDown(KeyEvent keyEvent)
        {
            if (keyEvent.KeyCode == Keys.Space && _spaceKeyUp && _rootController != null)
            {
                _spaceKeyUp = false;
                // Dispatched down from the root controller; it is set in Start, so a key before
                // Start is ignored here.
                _rootController.DispatchDivingEvent(new KeyDownEvent(keyEvent));
            }
        }

        protected override void Start()
        {
            // Stored before starting so that the Space handler can dispatch to it and Stop can
            // stop and dispose it.
            _rootController = GetRootController();
            _rootController.Start();
        }

        private ControllerBase GetRootController()
        {
            if (TestController.UseMe)
            {
                // TestController.UseMe swaps in the test controller. Either controller is resolved
                // from the bootstrapper container and attached to the navigator's root canvas.
                return ControllerContext.CreateEx<TestController>(Bootstrapper.Container).WithCanvas(Navigator.Root).Build();
            }
            return ControllerContext.CreateEx<RootController>(Bootstrapper.Container).WithCanvas(Navigator.Root).Build();
        }

        protected override void Stop()
        {
            // Handlers are detached first so that no key event reaches the controller while it
            // stops or after it is disposed.
            Platform.Keyboard.KeyDown -= KeyboardOnKeyDown;
            Platform.Keyboard.KeyUp -= KeyboardOnKeyUp;
            _rootController.Stop();
            _rootController.Dispose();
        }

        protected override Splash CreateSplash()
        {
            var resourceManager = ResourceManager.GetContentManager("UI/Start");
            // The splash atlas is chosen by screen aspect: the aspect string is inserted between
            // "atlas." and ".palette.png" and loaded through the UI/Start content manager.
            return new Splash(this, resourceManager, string.Format("atlas.{0}.palette.png", ScreenSettings.ScreenRatio.AsAspectString()));
        }

        protected override IResourceManager CreateResourceManager()
        {
            return new SolmetorResourceManager(this);
        }
    }
}
