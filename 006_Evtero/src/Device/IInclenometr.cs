/*
 * Sensor contract with two Vector3D readings, Attitude and OrientedAttitude, plus Start and Stop.
 */
namespace Evtero.Device
{
    public interface IInclenometr
    {
        Vector3D OrientedAttitude { get; }
        Vector3D Attitude { get; }
        void Start();
        void Stop();
    }
}
