using System;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;

namespace BRITEVEX.Shared
{
    /// <summary>
    /// Puts a screen, its view and the controller that runs on it, on the navigator's root. Unless
    /// the previous screen is kept, it is taken off and its controller disposed.
    /// </summary>
    public class ScreensManager
    {
        private readonly UIFactory _uiFactory;
        private readonly ControllerFactory _controllerFactory;
        private readonly Navigator _navigator;

        public ScreensManager(UIFactory uiFactory, ControllerFactory controllerFactory, Navigator navigator)
        {
            _uiFactory = uiFactory;
            _controllerFactory = controllerFactory;
            _navigator = navigator;
        }

        public Screen<TController, TView> Show<TController, TView>(bool keepPrevious) where TController : ControllerBase where TView : UIControl
        {
            if (!keepPrevious)
            {
                (Current as IDisposable)?.Dispose();
            }

            var view = _uiFactory.CreateAndInitialize<TView>();
            _navigator.Root.AddChild(view);
            var controller = _controllerFactory.CreateEx<TController>().WithCanvas(view).Build();
            controller.Start();

            var screen = new Screen<TController, TView>(controller, view);
            Current = screen;
            return screen;
        }

        /// <summary>
        /// The screen shown last.
        /// </summary>
        public object Current { get; private set; }
    }

    public class Screen<TController, TView> : IDisposable where TController : ControllerBase where TView : UIControl
    {
        public Screen(TController controller, TView viewInstance)
        {
            Controller = controller;
            ViewInstance = viewInstance;
        }

        public TController Controller { get; }

        public TView ViewInstance { get; }

        public void Dispose()
        {
            Controller.Dispose();
            ViewInstance.Parent?.RemoveChild(ViewInstance);
        }
    }
}
