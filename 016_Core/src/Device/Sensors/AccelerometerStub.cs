/*
 * Stands in for an accelerometer on platforms without one: IsSupported is false, and Start, Stop
 * and Dispose do nothing.
 */
using System;

namespace Core.Device.Sensors
{
    public class AccelerometerStub : IAccelerometer, IDisposable
    {
        public event Action<AccelerometerReading> CurrentValueChanged;

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public bool IsSupported
        {
            get { return false; }
        }

        public void Dispose()
        {
        }
    }
}
