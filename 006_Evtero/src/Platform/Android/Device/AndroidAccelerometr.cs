/*
 * Exposes the Android accelerometer as a raw acceleration vector, and combines accelerometer and
 * magnetic-field readings into a device attitude. Both classes pass Start and Stop through to
 * SensorListener instances, and readings only change after Start has registered those listeners.
 * Until the first sensor event arrives, every reading is built from zeros. Attitude is recomputed
 * on each read from the latest samples of both sensors, using SensorManager's rotation-matrix and
 * orientation helpers.
 */
using Evtero.Device;
using Android.Hardware;

namespace Evtero.Platform.Android.Device
{
    public class AndroidAccelerometr : Disposable, IAccelerometer
    {
        private readonly SensorListener _accelerometer;

        public AndroidAccelerometr(SensorManager sensorManager)
        {
            _accelerometer = new SensorListener(sensorManager, SensorType.Accelerometer);
        }

        public Vector3D Acceleration
        {
            get
            {
                var data = _accelerometer.Data;
                // The components are copied in sensor order, so X, Y and Z of the vector are the
                // device's x, y and z axes.
                return new Vector3D(data[0], data[1], data[2]);
            }
        }

        public void Start()
        {
            _accelerometer.Start();
        }

        public void Stop()
        {
            _accelerometer.Stop();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _accelerometer.Dispose();
            }
        }
    }

    public class AndroidInclenometr : AbstractInclenometr
    {
        private readonly SensorListener _accelerometer;
        private readonly SensorListener _magnetic;
        /// <summary>
        /// Scratch arrays that are reused on every Attitude read instead of being allocated each
        /// time.
        /// </summary>
        private readonly float[] _rotationMatrix = new float[9];
        private readonly float[] _orientation = new float[3];


        public AndroidInclenometr(SensorManager sensorManager, IGameView gameView)
            : base(gameView)
        {
            _accelerometer = new SensorListener(sensorManager, SensorType.Accelerometer);
            _magnetic = new SensorListener(sensorManager, SensorType.MagneticField);
        }

        public override Vector3D Attitude
        {
            get
            {
                // The inclination matrix is not needed, so null is passed for it. Only the 3x3
                // rotation matrix is filled, from the latest gravity and geomagnetic samples.
                SensorManager.GetRotationMatrix(_rotationMatrix, null, _accelerometer.Data, _magnetic.Data);
                SensorManager.GetOrientation(_rotationMatrix, _orientation);
                // GetOrientation fills azimuth, pitch and roll in that order. The vector is
                // therefore (roll, -pitch, azimuth), with pitch negated.
                return new Vector3D(_orientation[2], -_orientation[1], _orientation[0]);
            }
        }

        public override void Start()
        {
            _accelerometer.Start();
            _magnetic.Start();
        }

        public override void Stop()
        {
            _accelerometer.Stop();
            _magnetic.Stop();
        }

        /// <summary>
        /// Both listeners are disposed whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _accelerometer.Dispose();
            _magnetic.Dispose();
        }
    }
}
