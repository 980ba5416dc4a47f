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
    }

    public abstract class ControllerResultBase : Core.Controllers.Infra.ControllerResultBase<SceneObject, IViewContext>
    {
        protected ControllerResultBase(ControllerBase controller) : base(controller)
        {
        }

        public new ControllerBase Controller => (ControllerBase)base.Controller;
    }
}
