/*
 * Registers itself as an Android listener for the default sensor of one type and keeps the values
 * from the most recent event. Data copies the first three of those values into one reusable array
 * whenever it is read. Start registers the listener at game delay, and Stop unregisters it.
 */
using System.Collections.Generic;
using Android.Hardware;
using Android.Runtime;


namespace Evtero.Platform.Android.Device
{
    class SensorListener : Java.Lang.Object, ISensorEventListener
    {
        private readonly SensorManager _manager;
        private readonly Sensor _sensor;
        /// <summary>
        /// Holds a reference to the values of the last event. It stays null until the first event,
        /// and in that case Data returns zeros.
        /// </summary>
        private IList<float> _dataList;
        private readonly float[] _data = new float[3];
      

        public SensorListener(SensorManager manager, SensorType type)
        {
            _manager = manager;
            _sensor = _manager.GetDefaultSensor(type);
        }

        /// <summary>
        /// Each read returns the same three-element array, overwritten in place. Callers that keep
        /// the array will see later values.
        /// </summary>
        public float[] Data
        {
            get
            {
                if (_dataList != null)
                {
                    _data[0] = _dataList[0];
                    _data[1] = _dataList[1];
                    _data[2] = _dataList[2];
                }  
                return _data;
            }
        }

        public void Start()
        {
            _manager.RegisterListener(this, _sensor, SensorDelay.Game);
        }

        public void Stop()
        {
            _manager.UnregisterListener(this, _sensor);
        }

        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
        }

        public void OnSensorChanged(SensorEvent e)
        {
            // Only the reference is stored here. The copy into _data happens later, when Data is
            // read.
            _dataList = e.Values;
        }
    }
}
