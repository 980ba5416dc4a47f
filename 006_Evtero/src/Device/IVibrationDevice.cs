/*
 * Vibrate takes a millisecond count; Cancel is the counterpart call and takes no arguments.
 */
namespace Evtero.Device
{
    public interface IVibrationDevice
    {
        void Vibrate(int milliseconds);
        void Cancel();
    }
}
