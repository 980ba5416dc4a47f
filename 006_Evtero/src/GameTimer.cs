/*
 * Counts down in milliseconds from frame pulses. Each FramePulsate subtracts the frame time, and
 * reaching zero raises Elapsed, then either reloads the interval or stops. The first countdown can
 * differ from later ones. Constructors without a pulser use the static default, which Game sets to
 * its frame pulse. The static Wait turns a single expiry into an awaitable Task.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Threading;
using Evtero.Utils;

namespace Evtero
{
    public class GameTimer
    {
        /// <summary>
        /// Only two distinct values exist, and every other name is an alias of one of them. For
        /// example, Repeat, NonStop and ForCount all compare equal to ResetOnComplete.
        /// </summary>
        public enum TimerMode
        {
            OnlyOnce,
            ResetOnComplete,
            Once = OnlyOnce,
            OneShot = OnlyOnce,
            OneTime = OnlyOnce,
            SINGLE_SHOT = OnlyOnce,
            Repeat = ResetOnComplete,
            NonStop = ResetOnComplete,
            Circle = ResetOnComplete,
            ForCount = ResetOnComplete,
            Forward = ResetOnComplete
        }

        /// <summary>
        /// Shared by every timer created without an explicit pulser. While it is null, those
        /// constructors throw.
        /// </summary>
        private static IFramePulse _defaultPulser = null;

        /// <summary>
        /// Starts with an empty delegate, so Fire can invoke it without a null check even after
        /// every handler unsubscribes.
        /// </summary>
        public event Action Elapsed = delegate { };

        /// <summary>
        /// Reload value for every period after the first. The first period comes from firstInterval
        /// through _left.
        /// </summary>
        private float _interval;

        private IFramePulse _pulser;
        private TimerMode _mode;
        /// <summary>
        /// Remaining milliseconds. It can drop below zero by up to one frame's time before firing,
        /// and that overshoot is discarded on reload.
        /// </summary>
        private double _left;
        private bool _isRunning;
        private Action<float> _eventHandler;

        public GameTimer(float firstInterval, float otherIntervals)
        {
            Initialize(firstInterval, otherIntervals, _defaultPulser, TimerMode.ResetOnComplete, true);
        }

        public GameTimer(float interval, TimerMode mode = TimerMode.ResetOnComplete)
        {
            Initialize(interval, interval, _defaultPulser, mode, true);
        }

        public GameTimer(float firstInterval, float otherIntervals, IFramePulse pulser)
        {
            Initialize(firstInterval, otherIntervals, pulser, TimerMode.ResetOnComplete, true);
        }

        public GameTimer(float interval, IFramePulse pulser, TimerMode mode = TimerMode.ResetOnComplete)
        {
            Initialize(interval, interval, pulser, mode, true);
        }

        /// <summary>
        /// Lets a subclass or Wait choose a direct subscription (weak false). It always uses
        /// OnlyOnce, and a null pulser falls back to the default.
        /// </summary>
        protected GameTimer(float interval, IFramePulse pulser, bool weak)
        {
            Initialize(interval, interval, pulser ?? _defaultPulser, TimerMode.OnlyOnce, weak);
        }

        /// <summary>
        /// Throws when no pulser is available, and otherwise starts running at once. With weak set,
        /// the handler comes from WeakEventHandler.Make, given a callback that removes it from
        /// FramePulsate. Otherwise Update is subscribed directly.
        /// </summary>
        private void Initialize(float firstInterval, float otherIntervals, IFramePulse pulser, TimerMode mode, bool weak)
        {
            if (pulser == null)
            {
                throw new InvalidOperationException("GameTimer is not initialized with proper pulser");
            }

            _interval = otherIntervals;
            _pulser = pulser;
            _mode = mode;
            _left = firstInterval;
            _isRunning = true;

            if (weak)
            {
                _eventHandler = (Action<float>)WeakEventHandler.Make<IFramePulse, GameTimer, float>(pulser, this, (c, t) => c.Update(t), (s, e) => s.FramePulsate -= e);
            }
            else
            {
                _eventHandler = Update;
            }

            _pulser.FramePulsate += _eventHandler;
        }

        /// <summary>
        /// Does nothing while stopped. For example, a 100 ms interval with 16.7 ms frames fires on
        /// the sixth pulse, with _left at about -0.2.
        /// </summary>
        private void Update(float time)
        {
            if (!_isRunning)
            {
                return;
            }

            _left -= time;

            if (_left <= 0)
            {
                Fire();
            }
        }

        public double Left
        {
            get { return _left; }
        }

        /// <summary>
        /// Unsubscribes and stops. Left keeps whatever value it had.
        /// </summary>
        public void Stop()
        {
            _pulser.FramePulsate -= _eventHandler;
            _isRunning = false;
        }

        /// <summary>
        /// Has no effect while running. The handler is removed before being added so it is never
        /// subscribed twice. The countdown restarts from the full interval, not from where Stop
        /// left it.
        /// </summary>
        public void Start()
        {
            if (_isRunning)
            {
                return;
            }

            _pulser.FramePulsate -= _eventHandler;
            _left = _interval;
            _isRunning = true;
            _pulser.FramePulsate += _eventHandler;
        }

        /// <summary>
        /// Reset and ResetTo change only the remaining time. They do not start or stop the timer,
        /// and ResetTo leaves the reload interval unchanged.
        /// </summary>
        public void Reset()
        {
            _left = _interval;
        }

        public void ResetTo(float interval)
        {
            _left = interval;
        }

        /// <summary>
        /// Can be called directly to expire early. In repeat mode the timer reloads before Elapsed
        /// is raised, so a handler that calls ResetTo or Stop overrides the reload. In OnlyOnce
        /// mode it stops first.
        /// </summary>
        public void Fire()
        {
            if (!_isRunning)
            {
                return;
            }

            if (_mode == TimerMode.ResetOnComplete)
            {
                _left = _interval;
            }
            else
            {
                Stop();
            }

            Elapsed();
        }

        /// <summary>
        /// Waits the given time span in milliseconds using provided pulse source.
        /// </summary>
        /// <param name="timeSpan">The time span in milliseconds to wait.</param>
        /// <param name="pulseSource">The pulse source.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public static Task Wait(TimeSpan timeSpan, IFramePulse pulseSource, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Fractional milliseconds are truncated, so 1.9 ms becomes 1.
            return Wait((int)timeSpan.TotalMilliseconds, pulseSource, cancellationToken);
        }

        /// <summary>
        /// Waits the given time in milliseconds using provided pulse source.
        /// </summary>
        /// <param name="milliseconds">The number of milliseconds to wait.</param>
        /// <param name="pulseSource">The pulse source.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public static async Task Wait(int milliseconds, IFramePulse pulseSource, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Completes on the first expiry. The timer is OnlyOnce, so it stops itself after
            // firing. Cancellation removes the Elapsed handler and cancels the task, so awaiting
            // throws TaskCanceledException.
            var taskSource = new TaskCompletionSource<Unit>();

            var timer = new GameTimer(milliseconds, pulseSource, false);

            Action onTimer = () => taskSource.SetResult(Unit.Nothing);

            timer.Elapsed += onTimer;

            using (cancellationToken.Register(() =>
            {
                timer.Elapsed -= onTimer;
                taskSource.TrySetCanceled();
            }))
            {
                await taskSource.Task;
            }
        }

        /// <summary>
        /// Affects only timers created afterwards. Existing timers keep the pulser they were given.
        /// </summary>
        public static void SetDefaultPulser(IFramePulse pulser)
        {
            _defaultPulser = pulser;
        }
    }
}
