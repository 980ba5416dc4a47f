/*
 * Decorates a ViewContext so that every Show and ShowModal holds a shared HoldAction while it
 * runs, with the release in a finally block. The HoldAction is built with DoLock and DoUnlock,
 * which raise ContextLocked and ContextUnlocked on the instance that created it. Lock and
 * CreateChild wrap their results in new instances that share the same HoldAction. Popups shown
 * through those derived contexts therefore drive the original instance's events, and derived
 * instances never raise their own, so subscribers must attach to the original.
 */
using System.Threading;
using Core.UI;
using Evtero.Scene.V2;
using SF.Common.UI;
using Core;
using System;
using System.Threading.Tasks;

namespace BRITEVEX.Machines.UI
{
    public class MachinesViewContext : IViewContext
    {
        private readonly IViewContext _viewContext;

        public MachinesViewContext(SceneObject view, SF.Common.NavigationStack navigationStack)
        {
            _viewContext = new SF.Common.UI.ViewContext.ViewContext(view, navigationStack);
            _holdAction = new HoldAction(DoLock, DoUnlock);
        }

        /// <summary>
        /// Used only for derived contexts, so they reuse the parent's HoldAction rather than
        /// building one bound to their own events.
        /// </summary>
        private MachinesViewContext(IViewContext viewContext, HoldAction holdAction)
        {
            _viewContext = viewContext;
            _holdAction = holdAction;
        }

        public SceneObject View => _viewContext.View;

        private readonly HoldAction _holdAction;

        public event Action ContextLocked = () => { };
        public event Action ContextUnlocked = () => { };

        public async Task<OperationResult<T>> ShowModal<T>(
            Popup<T> popup, CancellationToken cancellationToken, IShowingBehavior showingBehavior = null)
        {
            // Release runs when the inner ShowModal completes, whether it returns or throws.
            _holdAction.Hold();
            try
            {
                return await _viewContext.ShowModal(popup, cancellationToken, showingBehavior);
            }
            finally
            {
                _holdAction.Release();
            }
        }

        public async Task<OperationResult<T>> Show<T>(
            Popup<T> popup, CancellationToken cancellationToken,
            IShowingBehavior showingBehavior = null)
        {
            _holdAction.Hold();
            try
            {
                return await _viewContext.Show(popup, cancellationToken, showingBehavior);
            }
            finally
            {
                _holdAction.Release();
            }
        }

        public async Task<IViewContext> Lock(
            CancellationToken cancellationToken = new CancellationToken())
        {
            var result = await _viewContext.Lock(cancellationToken);
            return new MachinesViewContext(result, _holdAction);
        }

        public IViewContext CreateChild(CancellationToken cancellationToken = new CancellationToken())
        {
            var result = _viewContext.CreateChild(cancellationToken);
            return new MachinesViewContext(result, _holdAction);
        }

        /// <summary>
        /// Disposes only the wrapped context; the shared HoldAction and event subscribers stay as
        /// they are.
        /// </summary>
        public void Dispose()
        {
            _viewContext.Dispose();
        }

        private void DoLock()
        {
            ContextLocked();
        }

        private void DoUnlock()
        {
            ContextUnlocked();
        }

        /// <summary>
        /// The delegate takes only the view, so whatever produces it must supply the navigation
        /// stack itself.
        /// </summary>
        public delegate MachinesViewContext Factory(SceneObject view);
    }
}
