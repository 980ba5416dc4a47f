/*
 * Holds one accelerometer sample as three float axis values X, Y and Z.
 */
namespace Core.Device.Sensors
{
    public class AccelerometerReading
    {
        public float X;
        public float Y;
        public float Z;
    }
}
