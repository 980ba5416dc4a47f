/*
 * Configures one controller instance through chained calls, then initializes it and returns that
 * same instance. Each setter changes the wrapped controller at once and returns the builder, so
 * calls take effect in the order written. Build or BuildAsync belongs last, because Initialize
 * throws unless the controller is still Created.
 */
using System;
using System.Threading.Tasks;
using Core.Controllers.Infra;
using Core.UI;
using Core.Utils;

namespace Core.Controllers
{
    public class ControllerBuilder<T, TCanvas, TViewContext> where T : ControllerBase<TCanvas, TViewContext>
                                                            where TViewContext : IViewContext<TCanvas>
    {
        private readonly T _controller;

        public ControllerBuilder(T controller)
        {
            _controller = controller;
        }

        public ControllerBuilder<T, TCanvas, TViewContext> Set(Action<T> modifier)
        {
            modifier(_controller);

            return this;
        }

        /// <summary>
        /// Set with the controller seen as TController, a type it derives from or implements.
        /// </summary>
        public ControllerBuilder<T, TCanvas, TViewContext> Set<TController>(Action<TController> modifier) where TController : class
        {
            // The as cast passes null to modifier when the controller is not a TController.
            modifier(_controller as TController);

            return this;
        }

        public ControllerBuilder<T, TCanvas, TViewContext> WithCanvas(TCanvas canvas)
        {
            _controller.SetCanvas(canvas);

            return this;
        }

        public ControllerBuilder<T, TCanvas, TViewContext> WithContext(TViewContext viewContext)
        {
            // The canvas is also set to the context's View, replacing any earlier WithCanvas
            // value; a WithCanvas call after this one replaces it again.
            _controller.SetViewContext(viewContext);
            //Workaround
            _controller.SetCanvas(viewContext.View);

            return this;
        }

        public T Build()
        {
            _controller.Initialize();
            return _controller;
        }

        public Task<T> BuildAsync()
        {
            // Controllers without fast initialization are built inside TaskUtilities.Run; the rest
            // initialize synchronously and get an already completed task.
            if (!_controller.HasFastInitialization)
            {
                return TaskUtilities.Run(() => Build());
            }
            return Task.FromResult(Build());
        }
    }
}
