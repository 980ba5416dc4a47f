using System;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Evtero.Scene.V2;

namespace SF.Common.UI.ViewContext
{
    /// <summary>
    /// Shows popups on a scene object. A shown popup is registered on the navigation stack, so the
    /// back key cancels it. The result is empty when the popup closes without a value or the token
    /// fires. A context made by the constructor has one holder at a time; one that Lock or
    /// CreateChild gave belongs to its holder, so its Lock does not wait and a popup raised while
    /// another is open on it is shown over it.
    /// </summary>
    public class ViewContext : IViewContext
    {
        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("ViewContext");

        public delegate ViewContext Factory(SceneObject view, string name);

        private readonly NavigationStack _navigationStack;
        private readonly SemaphoreSlim _lock;
        private readonly Action _onDispose;
        private readonly string _name;
        private int _shown;

        public ViewContext(SceneObject view, NavigationStack navigationStack, string name = "")
            : this(view, navigationStack, name, null, new SemaphoreSlim(1, 1))
        {
        }

        private ViewContext(SceneObject view, NavigationStack navigationStack, string name, Action onDispose, SemaphoreSlim lockSemaphore = null)
        {
            _lock = lockSemaphore;
            View = view;
            _navigationStack = navigationStack;
            _name = name;
            _onDispose = onDispose;
        }

        public SceneObject View { get; }

        public event Action ContextLocked = () => { };

        public event Action ContextUnlocked = () => { };

        public Task<OperationResult<T>> ShowModal<T>(Popup<T> popup, CancellationToken cancellationToken, IShowingBehavior showingBehavior = null)
        {
            return Show(popup, cancellationToken, showingBehavior ?? ShowingBehaviorHelper.DefaultModalBehavior);
        }

        public async Task<OperationResult<T>> Show<T>(Popup<T> popup, CancellationToken cancellationToken, IShowingBehavior showingBehavior = null)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return new OperationResult<T>();
            }
            var behavior = showingBehavior ?? ShowingBehaviorHelper.DefaultBehavior;
            Log.Debug("Showing '{0}' in '{1}'", popup.GetType().Name, _name);
            popup.BeginShow();
            if (++_shown == 1)
            {
                ContextLocked();
            }
            await behavior.Show(View, popup);
            _navigationStack.Register(popup);
            try
            {
                var cancelled = new TaskCompletionSource<OperationResult<T>>(TaskCreationOptions.RunContinuationsAsynchronously);
                using (cancellationToken.Register(() => cancelled.TrySetResult(new OperationResult<T>())))
                {
                    return await await Task.WhenAny(popup.Completion, cancelled.Task);
                }
            }
            finally
            {
                _navigationStack.Unregister(popup);
                popup.EndShow();
                await behavior.Hide(View, popup);
                if (--_shown == 0)
                {
                    ContextUnlocked();
                }
            }
        }

        public async Task<IViewContext> Lock(CancellationToken cancellationToken = new CancellationToken())
        {
            if (_lock == null)
            {
                cancellationToken.ThrowIfCancellationRequested();
                return new ViewContext(View, _navigationStack, _name, null);
            }
            await _lock.WaitAsync(cancellationToken);
            return new ViewContext(View, _navigationStack, _name, () => _lock.Release());
        }

        public IViewContext CreateChild(CancellationToken cancellationToken = new CancellationToken())
        {
            return new ViewContext(View, _navigationStack, _name, null);
        }

        public void Dispose()
        {
            _onDispose?.Invoke();
        }
    }
}
