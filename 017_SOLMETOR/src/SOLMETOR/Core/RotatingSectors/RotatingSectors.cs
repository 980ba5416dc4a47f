/*
 * Simulates a wheel of equal sectors that speeds up, spins at least a minimum time, then on
 * request slows, bounces and halts on a chosen sector. Each Update adds elapsed time and rebuilds
 * Angle from zero by replaying the phases through the During chain, each phase consuming its share
 * of the total. Start must come first, and Stop(sector) only records a target that a later Update
 * turns into a run time.
 */
using System;

namespace SOLMETOR.Core.RotatingSectors {
    public class RotatingSectors {
        private readonly RotatingSectorsSettings _settings;

        public event Action OnStart = () => { };
        public event Action OnBounce = () => { };
        public event Action OnStop = () => { };

        private bool _started;
        private TimeSpan _runTime = TimeSpan.Zero;

        private TimeSpan _time;

        private float _angle;

        public float Angle {
            get { return _angle; }
            // Modulo keeps the angle inside (-360, 360) with the value's sign, e.g. 370 becomes
            // 10.
            private set { _angle = value % 360; }
        }

        private float _bounceStartAngle;

        private int _sector = -1;

        public int SectorsCount { get { return _settings.SectorsCount; } }

        public RotatingSectors(RotatingSectorsSettings settings) {
            _settings = settings;
        }

        public void Start() {
            _time = TimeSpan.Zero;
            _started = true;
            OnStart();
        }
        
        /// <summary>
        /// Update acts on the target only once past the minimal run time; halting clears it.
        /// </summary>
        public void Stop(int sector = 0) {
            _sector = sector;
        }

        public void Update(TimeSpan elapsedTime) {
            if (!_started) {
                return;
            }
            _time += elapsedTime;
            // Replaying from zero each frame keeps phase results from drifting across calls.
            Angle = 0;
            var time = _time.During(_settings.AcceleratingTime, Accelerate).During(_settings.MinimalRunTime, Rotate);

            if (time <= TimeSpan.Zero) {
                return;
            }
            // Without a target the free run absorbs all remaining time, so no later phase runs.
            var runTime = _runTime == TimeSpan.Zero ? time : _runTime;
            var stoppingTime = time.During(runTime, Rotate);

            if (_sector >= 0 && _runTime == TimeSpan.Zero) {
                GetRunTime();
                _runTime = time + GetRunTime();
            }

            stoppingTime.During(_settings.StoppingTime, Deccelerate).
                During(TimeSpan.Zero, Bounce).
                During(_settings.BounceTime, Bouncing).
                During(TimeSpan.Zero, Stop);
        }

        private TimeSpan GetRunTime() {
            // E.g. 8 sectors, sector 2: 45 × 6 = 270; slowing from Speed to zero covers Speed ×
            // StoppingTime / 2, e.g. 360 × 2 × 0.5 = 360.
            var sectorAngle = 360f / _settings.SectorsCount * (_settings.SectorsCount - _sector);
            var deccelerationAngle = (float) _settings.StoppingTime.TotalSeconds * _settings.Speed * 0.5f;
            var angle = sectorAngle - deccelerationAngle - Angle;

            if (_settings.Speed > 0) {
                // Wraps so the extra run follows the spin direction, e.g. 270 − 360 − 100 = −190
                // becomes 170, giving 170 / 360 ≈ 0.47 s.
                while (angle < 0) {
                    angle += 360;
                }
            } else {
                while (angle > 0) {
                    angle -= 360;
                }
            }

            return TimeSpan.FromSeconds(angle / _settings.Speed);
        }

        private void Stop(TimeSpan timeSpan) {
            _started = false;
            _sector = -1;
            _runTime = TimeSpan.Zero;
            OnStop();
        }

        private void Deccelerate(TimeSpan timeSpan) {
            var speed = _settings.Speed * (1f - timeSpan.Ticks / (float) _settings.StoppingTime.Ticks);
            // Exact integral of the linearly falling speed; at the full StoppingTime it gives the
            // half-distance GetRunTime budgets.
            var deltaAngle = (float) timeSpan.TotalSeconds * (speed + 0.5f * (_settings.Speed - speed));
            Angle += deltaAngle;
        }

        private void Bounce(TimeSpan timeSpan) {
            if (_settings.BounceTime <= TimeSpan.Zero) {
                return;
            }

            _bounceStartAngle = Angle;
            OnBounce();
        }

        private void Bouncing(TimeSpan timeSpan) {
            if (_settings.BounceTime <= TimeSpan.Zero) {
                return;
            }
            var t = timeSpan.Ticks / (float)_settings.BounceTime.Ticks;
            // One damped sine period, so the wheel ends back at the bounce start angle.
            var deltaAngle = (float)(_settings.BounceMaxAngle * System.Math.Sin(System.Math.PI * 2 * t) *  (1 - t));
            Angle = _bounceStartAngle + deltaAngle;
        }

        private void Rotate(TimeSpan timeSpan) {
            var deltaAngle = (float) timeSpan.TotalSeconds * _settings.Speed;
            Angle += deltaAngle;
        }

        private void Accelerate(TimeSpan timeSpan) {
            // Linear ramp from zero, so the angle grows as Speed × t² / (2 × AcceleratingTime).
            var speed = _settings.Speed * (timeSpan.Ticks / (float)_settings.AcceleratingTime.Ticks);
            var deltaAngle = (float) timeSpan.TotalSeconds * speed * 0.5f;
            Angle += deltaAngle;
        }
    }

    public class RotatingSectorsSettings {
        public float Speed;
        public TimeSpan AcceleratingTime;
        public TimeSpan MinimalRunTime;
        public TimeSpan StoppingTime;
        public TimeSpan BounceTime;
        public float BounceMaxAngle;
        public int SectorsCount;
    }
}
