using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Core.Utils;
using Evtero;

namespace SF.Common.Utils.Polling.Implementation
{
    /// <summary>
    /// One timer ticks every task: time is added to each task's Elapsed, and a task whose Elapsed
    /// reaches its Interval is polled and starts its period again. The timer runs on the game's
    /// frames, so polls start, and DataUpdated is raised, on the game thread.
    /// </summary>
    public class PollingService : IPollingService, IDisposable
    {
        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("PollingService");

        public static TimeSpan TickPeriod = TimeSpan.FromMilliseconds(100);

        private readonly List<IPollingTaskImpl> _tasks = new List<IPollingTaskImpl>();
        private readonly GameTimer _timer;
        private readonly IThreadEnvironment _gameThread;
        private DateTime _lastTick;

        public PollingService(Game game)
        {
            _lastTick = DateTime.UtcNow;
            _gameThread = game.Platform.GameThreadEnvironment;
            _timer = new GameTimer((float)TickPeriod.TotalMilliseconds, game.FramePulse);
            _timer.Elapsed += Tick;
        }

        public IPollingTask<T> CreatePollingTask<T>(TimeSpan period, Func<CancellationToken, Task<T>> poll)
        {
            var task = new PollingTask<T>(period, poll, Remove, _gameThread);
            lock (_tasks)
            {
                _tasks.Add(task);
            }
            return task;
        }

        public void Dispose()
        {
            _timer.Stop();
        }

        private void Remove(IPollingTaskImpl task)
        {
            lock (_tasks)
            {
                _tasks.Remove(task);
            }
        }

        private void Tick()
        {
            var now = DateTime.UtcNow;
            var delta = now - _lastTick;
            _lastTick = now;
            IPollingTaskImpl[] due;
            lock (_tasks)
            {
                var list = new List<IPollingTaskImpl>();
                foreach (var task in _tasks)
                {
                    task.Elapsed += delta;
                    if (task.Elapsed >= task.Interval)
                    {
                        task.Elapsed = TimeSpan.Zero;
                        list.Add(task);
                    }
                }
                due = list.ToArray();
            }
            foreach (var task in due)
            {
                task.Poll().ContinueWith(t => Log.Warn("Polling failed", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        private class PollingTask<T> : IPollingTask<T>, IPollingTaskImpl
        {
            private readonly Func<CancellationToken, Task<T>> _poll;
            private readonly Action<IPollingTaskImpl> _onDispose;
            private readonly IThreadEnvironment _gameThread;
            private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
            private readonly object _lock = new object();
            private Task<T> _last;
            private int _polling;

            public PollingTask(TimeSpan interval, Func<CancellationToken, Task<T>> poll, Action<IPollingTaskImpl> onDispose, IThreadEnvironment gameThread)
            {
                Interval = interval;
                _poll = poll;
                _onDispose = onDispose;
                _gameThread = gameThread;
            }

            public event Action DataUpdated = () => { };

            public TimeSpan Interval { get; }

            public TimeSpan Elapsed { get; set; }

            /// <summary>
            /// The token stops only this wait, not the poll others may be waiting for.
            /// </summary>
            public Task<T> GetData(CancellationToken token = default(CancellationToken))
            {
                lock (_lock)
                {
                    return (_last ?? (_last = _poll(_cancellation.Token))).WithCancellation(token);
                }
            }

            /// <summary>
            /// A poll that is still running is not started again.
            /// </summary>
            public async Task Poll()
            {
                if (_cancellation.IsCancellationRequested || Interlocked.Exchange(ref _polling, 1) == 1)
                {
                    return;
                }
                try
                {
                    var result = await _poll(_cancellation.Token);
                    lock (_lock)
                    {
                        _last = Task.FromResult(result);
                    }
                    await SwitchContext.To(_gameThread);
                    DataUpdated();
                }
                finally
                {
                    Interlocked.Exchange(ref _polling, 0);
                }
            }

            public void Dispose()
            {
                _cancellation.Cancel();
                _onDispose(this);
            }
        }
    }
}
