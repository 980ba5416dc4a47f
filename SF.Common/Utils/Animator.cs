using System;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;

namespace SF.Common.Utils
{
    /// <summary>
    /// Runs one value animation at a time on a frame pulse; a new one interrupts the running one.
    /// Times are in milliseconds; without an interpolation function the value moves linearly.
    /// </summary>
    public class Animator : IDisposable
    {
        private readonly ActionActivator _activator;

        public Animator(IFramePulse framePulse)
        {
            _activator = new ActionActivator(framePulse);
        }

        /// <summary>
        /// The running animation, null when none was started or it was interrupted.
        /// </summary>
        public AbstractAction CurrentAction()
        {
            return _activator.Action;
        }

        public void LinearInterpolation(float duration, float from, float to, Action<float> onValueChange, Func<float, float, float, float> interpolationFunction = null, Action done = null)
        {
            Start(new InterpolateIntervalAction<float>().WithParameters(duration, from, to, interpolationFunction ?? ((a, b, amount) => a + (b - a) * amount), onValueChange), done);
        }

        /// <summary>
        /// Done runs when the value has reached its end, also when the animation is ended early.
        /// timeFunction eases the share of the time gone by (0 to 1) into the share of the way done;
        /// without it the value moves linearly.
        /// </summary>
        public void LinearInterpolationWithDone(float duration, float from, float to, Action<float> onValueChange, Func<float, float> timeFunction = null, Action done = null)
        {
            var action = new InterpolateIntervalAction<float>().WithParameters(duration, from, to, (a, b, amount) => a + (b - a) * amount, onValueChange);
            Start(timeFunction == null ? action : action.WithTimeFunction(timeFunction), done);
        }

        public void LinearInterpolation(float duration, double from, double to, Action<double> onValueChange, Func<double, double, float, double> interpolationFunction = null, Action done = null)
        {
            Start(new InterpolateIntervalAction<double>().WithParameters(duration, from, to, interpolationFunction ?? ((a, b, amount) => a + (b - a) * amount), onValueChange), done);
        }

        private void Start(AbstractIntervalAction action, Action done)
        {
            if (done != null)
            {
                action.Done += done;
            }
            _activator.Action = action;
            _activator.Start();
        }

        /// <summary>
        /// Stops the running animation where it is, without reaching its end.
        /// </summary>
        public void InterruptAction()
        {
            _activator.Action = null;
        }

        public void Dispose()
        {
            InterruptAction();
        }
    }

    public static class AnimatorExtensions
    {
        /// <summary>
        /// LinearInterpolation under the names some callers give its arguments.
        /// </summary>
        public static void LinearInterpolation(this Animator animator, float duration, double startValue, double endValue, Action<double> setValue, Func<double, double, float, double> interpolation = null, Action done = null)
        {
            animator.LinearInterpolation(duration, startValue, endValue, setValue, interpolation, done);
        }
    }

    /// <summary>
    /// Calls the first action, then the second, then the first again on each Toggle.
    /// </summary>
    public class ToggleAction
    {
        private readonly Action _on;
        private readonly Action _off;

        public ToggleAction(Action on, Action off)
        {
            _on = on;
            _off = off;
        }

        public bool IsOn { get; private set; }

        public void Toggle()
        {
            if (IsOn)
            {
                ToggleOff();
            }
            else
            {
                IsOn = true;
                _on();
            }
        }

        public void ToggleOff()
        {
            if (IsOn)
            {
                IsOn = false;
                _off();
            }
        }
    }
}
