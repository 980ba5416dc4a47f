using System.Linq;
using System.Threading.Tasks;
using Evtero.Scene.V2;
using SF.Common.UI;
using XLog;

namespace SF.Common.Controllers.Infra
{
    /// <summary>
    /// Core's controller closed over the scene graph and the popup view context.
    /// </summary>
    public abstract class ControllerBase : Core.Controllers.Infra.ControllerBase<SceneObject, IViewContext>
    {
        protected static Logger Log = LogManager.Default.GetLogger("ControllerBase");

        public new SceneObject Canvas => base.Canvas;

        public new ControllerBase Parent
        {
            get { return base.Parent as ControllerBase; }
            set { base.Parent = value; }
        }

        /// <summary>
        /// Core's stages as this framework's controllers read them: Starting and Running are both
        /// Active, so a check made inside OnStart holds until the controller is stopped.
        /// </summary>
        public enum ControllerState
        {
            Created,
            Initialized,
            Active,
            Stopped,
            Disposed,
        }

        public new ControllerState State => base.State switch
        {
            Core.Controllers.Infra.ControllerState.Created => ControllerState.Created,
            Core.Controllers.Infra.ControllerState.Initialized => ControllerState.Initialized,
            Core.Controllers.Infra.ControllerState.Stopped => ControllerState.Stopped,
            Core.Controllers.Infra.ControllerState.Disposed => ControllerState.Disposed,
            _ => ControllerState.Active,
        };

        public bool IsDisposed => State == ControllerState.Disposed;

        /// <summary>
        /// The root of the controller tree this controller is in.
        /// </summary>
        protected ControllerBase Controller => Parent?.Controller ?? this;

        /// <summary>
        /// The innermost running controller under this one, or this one.
        /// </summary>
        public ControllerBase CurrentController => Childs.OfType<ControllerBase>().LastOrDefault(c => c.State == ControllerState.Active)?.CurrentController ?? this;

        /// <summary>
        /// A controller's hook for when its view is shown; empty by default.
        /// </summary>
        protected virtual void OnShow()
        {
        }

        /// <summary>
        /// Runs OnShow once the controller's view has been put on screen.
        /// </summary>
        public void NotifyShown()
        {
            OnShow();
        }

        protected Task<IViewContext> ProvideViewContextAsync()
        {
            return Task.FromResult(ViewContext);
        }

        /// <summary>
        /// Ends the controller's work; one with a result completes without a value.
        /// </summary>
        public virtual void Close()
        {
        }
    }

    public abstract class ControllerResultBase : Core.Controllers.Infra.ControllerResultBase<SceneObject, IViewContext>
    {
        protected ControllerResultBase(ControllerBase controller) : base(controller)
        {
        }

        public new ControllerBase Controller => (ControllerBase)base.Controller;
    }
}
