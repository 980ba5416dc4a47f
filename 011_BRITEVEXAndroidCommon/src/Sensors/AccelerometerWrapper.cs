namespace BRITEVEX.Android.Common.Sensors
{
    using System;
    using global::Android.Hardware;
    using Evtero;
    using Core.Device.Sensors;
    using BRITEVEX.Shared;
    using BRITEVEX.Shared.Utils;

    /// <summary>
    /// <para> Android Accelerometer wrapper. </para>
    /// </summary>
    public class AccelerometerWrapper : IAccelerometer
    {
        /// <summary>
        /// <para> Sensor manager instance. </para>
        /// </summary>
        private readonly SensorManager _sensorManager;

        /// <summary>
        /// <para> Accelerometer instance. </para>
        /// </summary>
        private readonly Sensor _accelerometer;

        /// <summary>
        /// <para> The main thread environment. </para>
        /// </summary>
        private readonly IThreadEnvironment _mainThreadEnvironment;

        /// <summary>
        /// <para> Sensor event listener. </para>
        /// </summary>
        private readonly SensorEventListener _sensorEventListener;

        /// <summary>
        /// <para> Accelerometer maximal range. </para>
        /// </summary>
        private readonly float _maxRange;

        /// <summary>
        /// <para> Indicates whether accelerometer updates are currently running. </para>
        /// </summary>
        private bool _running;

        /// <summary>
        /// <para> Initializes a new instance of the AccelerometerWrapper class. </para>
        /// </summary>
        /// <param name="sensorManager"> Sensor manager instance. </param>
        /// <param name="accelerometer"> Accelerometer instance. </param>
        /// <param name="mainThreadEnvironment"> The main thread environment. </param>
        /// <param name="eventAggregator"> Root event aggregator instance. </param>
        public AccelerometerWrapper(
            SensorManager sensorManager,
            Sensor accelerometer,
            IThreadEnvironment mainThreadEnvironment,
            RootEventAggregator eventAggregator)
        {
            _sensorManager = sensorManager;
            _accelerometer = accelerometer;
            _mainThreadEnvironment = mainThreadEnvironment;
            // Readings are divided by half the maximum range. For example, a range of 39.2 gives a
            // divisor of 19.6, so gravity at 9.8 reads 0.5 and a full-range value reads 2.0.
            _maxRange = _accelerometer.MaximumRange / 2;
            _sensorEventListener = new SensorEventListener();
            _sensorEventListener.SensorChanged += OnSensorChanged;

            // The handlers receive the wrapper as their first argument and do not capture this.
            eventAggregator.AppPaused
                .WeakSubscribe(this, (o, v) => o.OnAppPaused());

            eventAggregator.AppResumed
                .WeakSubscribe(this, (o, v) => o.OnAppResumed());
        }

        /// <summary>
        /// <para> Triggered when the accelerometer value has changed. </para>
        /// </summary>
        public event Action<AccelerometerReading> CurrentValueChanged;

        public bool IsSupported
        {
            get { return _accelerometer != null; }
        }

        /// <summary>
        /// <para> Starts listening for accelerometer updates. </para>
        /// </summary>
        public void Start()
        {
            // Registration and the flag change run later on the main thread, so _running is still
            // unchanged when Start returns.
            _mainThreadEnvironment.MarshalAsync(() =>
            {
                // The same rate is used in OnAppResumed, so readings keep one rate across pause
                // and resume.
                _sensorManager.RegisterListener(_sensorEventListener, _accelerometer, SensorDelay.Game);
                _running = true;
            });
        }

        /// <summary>
        /// <para> Stops listening for accelerometer updates. </para>
        /// </summary>
        public void Stop()
        {
            _mainThreadEnvironment.MarshalAsync(() =>
            {
                _sensorManager.UnregisterListener(_sensorEventListener);
                _running = false;
            });
        }

        /// <summary>
        /// <para> Cleans up any resources used. </para>
        /// </summary>
        public void Dispose()
        {
            // Cleared at once rather than marshalled, so pause and resume handlers stop touching
            // the sensor right away.
            _running = false;
            // Unhooked before the listener is unregistered, so no reading reaches subscribers
            // after Dispose.
            _sensorEventListener.SensorChanged -= OnSensorChanged;
            _mainThreadEnvironment.MarshalAsync(() =>
            {
                _sensorManager.UnregisterListener(_sensorEventListener);
                // The sensor and the manager are disposed here, so the instance cannot be started
                // again after Dispose.
                _accelerometer.Dispose();
                _sensorManager.Dispose();
            });
        }

        /// <summary>
        /// <para> Handles sensor event. </para>
        /// </summary>
        /// <param name="e"> Sensor event arguments. </param>
        private void OnSensorChanged(SensorEvent e)
        {
            // Copied to a local so an unsubscribe between the null check and the call cannot leave
            // a null handler.
            Action<AccelerometerReading> handler = CurrentValueChanged;
            if (handler == null)
            {
                return;
            }

            var readings = new AccelerometerReading
            {
                X = e.Values[0] / _maxRange,
                Y = e.Values[1] / _maxRange,
                Z = e.Values[2] / _maxRange,
            };

            handler(readings);
        }

        /// <summary>
        /// <para> Handles on application resume event. </para>
        /// </summary>
        private void OnAppResumed()
        {
            // Re-registers only if Start has taken effect. Pausing does not clear _running, which
            // is what lets resume restore the listener.
            if (_running)
            {
                _sensorManager.RegisterListener(_sensorEventListener, _accelerometer, SensorDelay.Game);
            }
        }

        /// <summary>
        /// <para> Handles on application pause event. </para>
        /// </summary>
        private void OnAppPaused()
        {
            if (_running)
            {
                // _running stays true here so OnAppResumed knows to register again.
                _sensorManager.UnregisterListener(_sensorEventListener);
            }
        }

        /// <summary>
        /// <para> Wraps sensor event handlers in a class. </para>
        /// </summary>
        public class SensorEventListener : Java.Lang.Object, ISensorEventListener
        {
            /// <summary>
            /// <para> Triggered when the accuracy changes. </para>
            /// </summary>
            public event Action<Sensor, SensorStatus> AccuracyChanged = delegate { };

            /// <summary>
            /// <para> Triggered when the sensor value changed. </para>
            /// </summary>
            public event Action<SensorEvent> SensorChanged = delegate { };

            /// <summary>
            /// <para> Called when the accuracy changes. </para>
            /// </summary>
            /// <param name="sensor"> The sensor. </param>
            /// <param name="accuracy"> The accuracy. </param>
            public void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy)
            {
                // No null check is needed because both events start with an empty delegate.
                AccuracyChanged(sensor, accuracy);
            }

            /// <summary>
            /// <para> Called when the sensor value changed. </para>
            /// </summary>
            /// <param name="e"> Sensor event arguments. </param>
            public void OnSensorChanged(SensorEvent e)
            {
                SensorChanged(e);
            }
        }
    }
}
