/*
 * Wraps the activity's system Vibrator service so the engine can start a vibration of a given
 * length in milliseconds and cancel it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Evtero.Device;

namespace Evtero.Platform.Android.Device
{
    public class AndroidVibrationDevice : IVibrationDevice
    {
        private readonly Vibrator _vibrator;

        public AndroidVibrationDevice(Activity activity)
        {
           _vibrator = (Vibrator)activity.GetSystemService(Context.VibratorService);
        }

        public void Vibrate(int milliseconds)
        {
            _vibrator.Vibrate(milliseconds);
        }

        public void Cancel()
        {
            _vibrator.Cancel();
        }
    }
}
