/*
 * Detects shakes from accelerometer readings by comparing samples taken at least 100 ms apart and
 * raises Shake when the change in motion is large enough, then stays quiet for the threshold
 * period.
 */
using System;
using Core.Device.Sensors;

namespace BRITEVEX.Shared.PiggyBank.View
{
    public class ShakeDetector
    {
        private readonly int _shakeThresholdMs;
        private long _lastTime;
        private AccelerometerReading _lastReading;
        private long _lastShake;

        public event Action Shake = () => { };

        public ShakeDetector(int shakeThresholdMs = 300)
        {
            _shakeThresholdMs = shakeThresholdMs;
        }

        public void ProcessReading(AccelerometerReading r)
        {
            // Ticks are 100 ns, so dividing by 10,000 gives milliseconds.
            var now = DateTime.Now.Ticks / 10000;
            // The first reading, and readings within the threshold after a shake, only reset the
            // baseline.
            if (_lastReading == null || now - _lastShake < _shakeThresholdMs)
            {
                _lastTime = now;
                _lastReading = r;
                return;
            }

            if (now - _lastTime > 100)
            {
                var deltaMillis = now - _lastTime;
                _lastTime = now;
                // Summed axis change times elapsed ms, halved: a change of 1.5 over 150 ms gives
                // 112.5, which exceeds 100 and counts as a shake.
                if ((Math.Abs(r.X - _lastReading.X) + Math.Abs(r.Y - _lastReading.Y) + Math.Abs(r.Z - _lastReading.Z)) * deltaMillis / 2 > 100)
                {
                    _lastShake = now;
                    Shake();
                }

                _lastReading = r;
            }
        }
    }
}
