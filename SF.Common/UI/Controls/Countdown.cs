using System;

namespace SF.Common.UI.Controls
{
    /// <summary>
    /// Reads the time left on each Update: while some is left it is shown, once whole seconds
    /// change; when it runs out the end action runs once.
    /// </summary>
    public class Countdown
    {
        private readonly Func<TimeSpan> _timeLeft;
        private readonly Action<TimeSpan> _show;
        private readonly Action _ended;
        private long _shownSeconds = -1;
        private bool _isEnded;

        public Countdown(Func<TimeSpan> timeLeft, Action<TimeSpan> show, Action ended)
        {
            _timeLeft = timeLeft;
            _show = show;
            _ended = ended;
        }

        public void Update()
        {
            if (_isEnded)
            {
                return;
            }
            var left = _timeLeft();
            if (left <= TimeSpan.Zero)
            {
                _isEnded = true;
                _ended();
                return;
            }
            var seconds = (long)left.TotalSeconds;
            if (seconds != _shownSeconds)
            {
                _shownSeconds = seconds;
                _show(TimeSpan.FromSeconds(seconds));
            }
        }
    }
}
