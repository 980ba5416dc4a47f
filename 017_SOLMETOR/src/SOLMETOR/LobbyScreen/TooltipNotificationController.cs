/*
 * Runs tooltip notifications one at a time in arrival order. Callers enqueue async work items, and
 * a single async loop awaits each one and then calls its completion action, whether the work
 * finished or was cancelled. A pause gate can hold the loop between items until it is released.
 * Clearing removes queued items of chosen types, or all of them, and cancels the running item if
 * its type matches. While popups are showing, the canvas is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using SF.Common;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared.Utils;

namespace SOLMETOR.LobbyScreen
{
    [SkipAutoRegistration]
    public class TooltipNotificationController : ControllerBase
    {
        private readonly AppEventAggregator _appEventAggregator;
        private readonly Queue<TaskContainer> _queue;
        /// <summary>
        /// Set before the first await, so a second Process call returns at once and only one loop
        /// ever drains the queue.
        /// </summary>
        private bool _isWorking;
        /// <summary>
        /// Non-null means paused. The loop awaits this task, and Unpause completes it.
        /// </summary>
        private TaskCompletionSource<Unit> _pauseTokenSource;
        private IDisposable _showingSubscription;
        /// <summary>
        /// The item now running, or null between items, so the current item can be cancelled by
        /// type.
        /// </summary>
        private TaskContainer _taskContainer;

        public TooltipNotificationController(AppEventAggregator appEventAggregator)
        {
            _appEventAggregator = appEventAggregator;
            _queue = new Queue<TaskContainer>();
        }

        protected override void OnInitialize()
        {
            _showingSubscription = _appEventAggregator.ShowingPopups.WeakSubscribe(this, (c, v) =>
            {
                if (c?.Canvas != null)
                {
                    c.Canvas.Active = !v;
                }
            });
        }

        public void Enqueue(Func<Task> func, NotificationType notificationType, CancellationTokenSource cancellationTokenSource, Action onComplete)
        {
            _queue.Enqueue(new TaskContainer(func, notificationType, cancellationTokenSource, onComplete));
            Process();
        }

        /// <summary>
        /// With no types given, the running item is cancelled whatever its type. This only signals
        /// the token, so the running Func must observe it to stop early.
        /// </summary>
        private void CancellCurrentTask(params NotificationType[] notificationTypes)
        {
            var taskContainer = _taskContainer;
            if (taskContainer != null && (notificationTypes.Length == 0 || notificationTypes.Contains(taskContainer.NotificationType)))
            {
                taskContainer.CancellationTokenSource.Cancel();
            }
        }

        public void Clear(params NotificationType[] notificationTypes)
        {
            // If Clear pauses here, the loop cannot start another item while the queue is rebuilt.
            // A pause set earlier by a caller is left as it was.
            var pauseEnabled = _pauseTokenSource != null;
            if (!pauseEnabled)
            {
                Pause();
            }

            if (notificationTypes.Length == 0)
            {
                foreach (var item in _queue.ToList())
                {
                    item.OnComplete();
                }

                _queue.Clear();
                CancellCurrentTask();
            }
            else
            {
                var originalCollection = _queue.ToList();
                // Both queries are lazy but read the snapshot list, so they still work after
                // _queue.Clear. For example, with [A(X), B(Y), C(X)] and Clear(X), A and C are
                // completed and the queue becomes [B].
                var itemsToClear = originalCollection.Where(item => notificationTypes.Contains(item.NotificationType));
                var itemsToStay = originalCollection.Where(item => !notificationTypes.Contains(item.NotificationType));
                foreach (var item in itemsToClear)
                {
                    item.OnComplete();
                }

                _queue.Clear();
                foreach (var item in itemsToStay)
                {
                    _queue.Enqueue(item);
                }

                CancellCurrentTask(notificationTypes);
            }

            if (!pauseEnabled)
            {
                Unpause();
            }
        }

        public void Pause()
        {
            if (_pauseTokenSource == null)
            {
                _pauseTokenSource = new TaskCompletionSource<Unit>();
            }
        }

        public void Unpause()
        {
            // TrySetResult makes a repeated or unpaused call harmless. Nulling afterwards means
            // the next Pause creates a fresh gate.
            _pauseTokenSource?.TrySetResult(Unit.Nothing);
            _pauseTokenSource = null;
        }

        /// <summary>
        /// Started fire-and-forget from Enqueue. An exception other than cancellation runs
        /// OnComplete, resets _isWorking and then escapes the loop.
        /// </summary>
        private async void Process()
        {
            if (_isWorking)
            {
                return;
            }

            _isWorking = true;
            if (_pauseTokenSource != null)
            {
                await _pauseTokenSource.Task;
            }

            try
            {
                // Once StopToken is cancelled, the loop ends and any remaining items stay queued.
                while (_queue.Count > 0 && !StopToken.IsCancellationRequested)
                {
                    _taskContainer = _queue.Dequeue();
                    try
                    {
                        await _taskContainer.Func();
                    }
                    catch (OperationCanceledException)
                    {
                        // A cancelled item simply ends; the loop moves on to the next one.
                    }
                    finally
                    {
                        _taskContainer.OnComplete();
                        _taskContainer = null;
                    }

                    // The gate is checked only between items, so Pause never interrupts an item
                    // that is already running.
                    if (_pauseTokenSource != null)
                    {
                        await _pauseTokenSource.Task;
                    }
                }
            }
            finally
            {
                _isWorking = false;
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
            Clear();
            // Called after Clear, so every queued item's completion action has already run.
            _showingSubscription.Dispose();
        }
    }

    public class TaskContainer
    {
        public TaskContainer(Func<Task> func, NotificationType notificationType, CancellationTokenSource cancellationTokenSource, Action onComplete)
        {
            if (func == null)
                throw new ArgumentNullException("Func", "Fuction can not be null");
            if (onComplete == null)
                throw new ArgumentNullException("OnComplete", "Use completion action to dispose content");
            NotificationType = notificationType;
            Func = func;
            // A missing token source is replaced with a new one, so cancelling the current item
            // never has to handle null.
            CancellationTokenSource = cancellationTokenSource ?? new CancellationTokenSource();
            OnComplete = onComplete;
        }

        public readonly NotificationType NotificationType;
        public readonly Func<Task> Func;
        public readonly CancellationTokenSource CancellationTokenSource;
        public readonly Action OnComplete;
    }
}
