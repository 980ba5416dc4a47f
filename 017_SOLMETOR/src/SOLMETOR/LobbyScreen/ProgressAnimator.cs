using System;
using Evtero;
using SF.Common.Utils;

namespace SOLMETOR.LobbyScreen
{
    /// <summary>
    /// Counts a shown value from the last one to a new one on the frame pulse. The start action
    /// runs when a count begins and the stop action when it reaches its end.
    /// </summary>
    public class ProgressAnimator : IDisposable
    {
        private readonly Animator _animator;
        private readonly Action<double> _onValueChange;
        private readonly Action _onStart;
        private readonly Action _onStop;

        public ProgressAnimator(IFramePulse framePulse, double value, Action<double> onValueChange, Action onStart = null, Action onStop = null)
        {
            _animator = new Animator(framePulse);
            _onValueChange = onValueChange;
            _onStart = onStart;
            _onStop = onStop;
            LastValue = value;
        }

        public double LastValue { get; set; }

        public void Animate(double value, float duration)
        {
            var from = LastValue;
            LastValue = value;
            _onStart?.Invoke();
            _animator.LinearInterpolation(duration, from, value, _onValueChange, done: () => _onStop?.Invoke());
        }

        public void Dispose()
        {
            _animator.Dispose();
        }
    }
}
