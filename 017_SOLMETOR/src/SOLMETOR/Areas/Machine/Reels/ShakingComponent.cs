/*
 * Produces a vertical shake offset from a decaying-sine ease. Step advances elapsed time toward a
 * duration of 30, and Value evaluates the curve at elapsed/duration, scales it by 0.25 and
 * truncates it to whole units. The offset starts at zero with a delta of (0, 100), so only Y
 * moves. Elapsed starts at a fixed point rather than zero. CalculateElapsedTime bisects for a
 * start point at which the offsets summed from there to the end come within 0.1 of zero.
 */
using System;
using Evtero;

namespace SOLMETOR.Areas.Machine.Reels
{
    public class ShakingComponent
    {
        private static readonly Vector2D Velocity = new Vector2D(0, 100);

        private readonly Vector2D _start;
        private readonly Vector2D _delta;
        private readonly float _duration;
        private float _elapsed;

        private const float Epsilon = 1e-1f; // 0.1
        private const int Duration = 30;
        private const float CalculatedStartPoint = 0.2754f;
        private const float Amplitude = 1f;
        private const float Period = 0.1f;
        private const float VelocityScale = 0.25f;
        private const float HalfPi = (float)(Math.PI / 2);

        public Vector2D Value
        {
            get
            {
                // At progress 0 the ease equals 1, giving Y = 100 * 0.25 = 25. At progress 1 the
                // factor 2^-10 shrinks the offset to near zero.
                var v = Offset(_elapsed / _duration, _start, _delta) * VelocityScale;
                // The casts truncate toward zero, so 24.7 becomes 24 and -0.6 becomes 0.
                return new Vector2D((int)v.X, (int)v.Y);
            }
        }

        public ShakingComponent()
        {
            _start = Vector2D.Zero;
            _delta = Velocity;
            _duration = Duration;
            _elapsed = CalculatedStartPoint;
        }

        private float CalculateElapsedTime()
        {
            var l = 0f;
            // The search window is [0, duration * Period], that is [0, 3].
            var r = _duration*Period;
            var x = r;
            var y = CalcArea(x);
            while (Math.Abs(y) > Epsilon)
            {
                // A negative sum pulls the right bound in and a positive sum pushes the left bound
                // out. The loop ends once the sum is within Epsilon of zero.
                if (y < 0)
                {
                    r = x;
                }
                if (y > 0)
                {
                    l = x;
                }
                x = (l + r)/2;
                y = CalcArea(x);
            }
            return x;
        }

        private float CalcArea(float point)
        {
            var time = point;
            float sum = 0;
            var stop = false;
            while (!stop)
            {
                // Samples at point + 1, point + 2, and so on in whole steps, clamping the last
                // sample to exactly the duration.
                time++;
                if (time >= _duration)
                {
                    time = _duration;
                    stop = true;
                }
                sum += Offset(time/_duration, _start, _delta).Y;
            }
            return sum;
        }

        public void Step(float delta)
        {
            _elapsed += delta;
            // Elapsed is clamped to the duration, so Value settles at the curve's end. IsComplete
            // stays true after that.
            if (_elapsed >= _duration)
            {
                _elapsed = _duration;
                IsComplete = true;
            }
        }

        public bool IsComplete { get; set; }

        private Vector2D Offset(float time, Vector2D v1, Vector2D delta)
        {
            return v1 + new Vector2D(delta.X*CalcEase(time), delta.Y*CalcEase(time));
        }

        private float CalcEase(float t)
        {
            // At t = 0 the phase term is asin(1 / Amplitude), so with Amplitude 1 the sine starts
            // at its peak of 1. The argument advances 5π per unit of t, so one oscillation spans
            // 0.4 of progress. Amplitude must be at least 1 for Asin to be defined.
            return (float)(Amplitude * Math.Pow(2, -10 * t) * Math.Sin((t + Period / HalfPi * Math.Asin(1 / Amplitude)) * HalfPi / Period));
        }
    }
}
