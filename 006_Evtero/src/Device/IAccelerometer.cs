/*
 * Sensor contract: Start and Stop control it, and Acceleration returns a Vector3D.
 */
namespace Evtero.Device
{
    public interface IAccelerometer
    {
        Vector3D Acceleration { get; }
        void Start();
        void Stop();
    }
}
