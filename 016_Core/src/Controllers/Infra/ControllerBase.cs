/*
 * Adds a canvas and a view context to the controller base, with a hook that runs on each
 * SetViewContext call after the context is stored. ControllerResultBase holds its controller only
 * through a weak reference, so a result does not keep the controller alive; Controller reads it
 * back through GetUnsafe.
 */
using System;
using Core.Controllers.Infra.Events;
using Core.UI;
using Core.Utils;
using XLog;

namespace Core.Controllers.Infra
{
    public abstract class ControllerBase<TCanvas, TViewContext> : BareControllerBase where TViewContext : IViewContext<TCanvas>
    {
        public TViewContext ViewContext { get; protected set; }
        protected TCanvas Canvas;

        public void SetCanvas(TCanvas canvas)
        {
            Canvas = canvas;
        }

        public void SetViewContext(TViewContext viewContext)
        {
            ViewContext = viewContext;
            // OnViewContextChanged already sees the new context in ViewContext.
            OnViewContextChanged(viewContext);
        }

        protected virtual void OnViewContextChanged(TViewContext viewContext)
        {
        }
    }

    public abstract class ControllerResultBase<TCanvas, TViewContext> where TViewContext : IViewContext<TCanvas>
    {
        private readonly WeakReference<ControllerBase<TCanvas, TViewContext>> _weakReference;

        protected ControllerResultBase(ControllerBase<TCanvas, TViewContext> controller)
        {
            _weakReference = new WeakReference<ControllerBase<TCanvas, TViewContext>>(controller);
        }

        public ControllerBase<TCanvas, TViewContext> Controller => _weakReference.GetUnsafe();
    }
}
