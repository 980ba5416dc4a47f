using Evtero.Scene.V2;
using SF.Common.Controllers.Infra;
using SF.Common.UI;

namespace SF.Common.Controllers
{
    public class ControllerBuilder<T> : Core.Controllers.ControllerBuilder<T, SceneObject, IViewContext> where T : ControllerBase
    {
        public ControllerBuilder(T controller) : base(controller)
        {
        }
    }
}
