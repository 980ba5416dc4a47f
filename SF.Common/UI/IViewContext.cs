using System;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Evtero.Scene.V2;

namespace SF.Common.UI
{
    /// <summary>
    /// A place popups are shown in. Lock waits for sole use of the context, except on a context
    /// that Lock or CreateChild gave, whose holder nests its locks; CreateChild shares it.
    /// </summary>
    public interface IViewContext : Core.UI.IViewContext<SceneObject>
    {
        /// <summary>
        /// Raised when the first popup is shown, and ContextUnlocked when the last one has closed.
        /// </summary>
        event Action ContextLocked;

        event Action ContextUnlocked;

        Task<OperationResult<T>> ShowModal<T>(Popup<T> popup, CancellationToken cancellationToken, IShowingBehavior showingBehavior = null);

        Task<OperationResult<T>> Show<T>(Popup<T> popup, CancellationToken cancellationToken, IShowingBehavior showingBehavior = null);

        Task<IViewContext> Lock(CancellationToken cancellationToken = new CancellationToken());

        IViewContext CreateChild(CancellationToken cancellationToken = new CancellationToken());
    }

    /// <summary>
    /// Puts a popup on and takes it off a view; Hide runs after the popup has closed.
    /// </summary>
    public interface IShowingBehavior
    {
        Task Show(SceneObject view, SceneObject popup);

        Task Hide(SceneObject view, SceneObject popup);
    }
}
