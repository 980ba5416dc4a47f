using System;
using System.Threading;
using System.Threading.Tasks;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

namespace SF.Common.UI
{
    /// <summary>
    /// A control shown by a view context until it closes. DoClose ends it with the given result or,
    /// like the close button, the back button and Cancel, without one.
    /// </summary>
    public class Popup<T> : UIControl, ICancallable, IAcceptable
    {
        private TaskCompletionSource<Core.OperationResult<T>> _closed = NewCompletion();
        private CancellationTokenSource _close = new CancellationTokenSource();

        public Popup(SceneObject sceneObject, IHierarchicContentManager contentManager = null) : base(sceneObject, contentManager)
        {
        }

        /// <summary>
        /// Raised once the popup has closed, with its result or an empty one.
        /// </summary>
        public event Action<Core.OperationResult<T>> Close = r => { };

        public Task<Core.OperationResult<T>> Completion => _closed.Task;

        /// <summary>
        /// Fires when the popup closes or is disposed; a new one is made for each showing.
        /// </summary>
        public CancellationToken CloseToken => _close.Token;

        /// <summary>
        /// Run by the accept key.
        /// </summary>
        public Action OnAccept;

        internal void BeginShow()
        {
            if (_closed.Task.IsCompleted)
            {
                _closed = NewCompletion();
            }
            if (_close.IsCancellationRequested)
            {
                _close = new CancellationTokenSource();
            }
            OnShow();
        }

        internal void EndShow()
        {
            _close.Cancel();
        }

        public virtual void OnShow()
        {
        }

        public void DoClose(T result)
        {
            Finish(new Core.OperationResult<T>(result));
        }

        public void DoClose()
        {
            Finish(new Core.OperationResult<T>());
        }

        private void Finish(Core.OperationResult<T> result)
        {
            if (_closed.TrySetResult(result))
            {
                Close(result);
            }
        }

        protected void HandleCloseButton(Button closeButton)
        {
            closeButton.Clicked += OnBackButton;
        }

        /// <summary>
        /// The back button and the close button end the popup without a result unless overridden.
        /// </summary>
        protected virtual void OnBackButton()
        {
            DoClose();
        }

        public void Cancel()
        {
            OnBackButton();
        }

        public virtual void Accept()
        {
            OnAccept?.Invoke();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _close.Cancel();
            }
            base.Dispose(disposing);
        }

        private static TaskCompletionSource<Core.OperationResult<T>> NewCompletion()
        {
            return new TaskCompletionSource<Core.OperationResult<T>>(TaskCreationOptions.RunContinuationsAsynchronously);
        }
    }
}
