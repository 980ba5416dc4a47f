/*
 * Drives the device vibrator for shared code, running every vibrator call through the supplied
 * thread environment, including the service lookup in the constructor. Both Vibrate and
 * CancelVibration skip the call on devices from Honeycomb on that report no vibrator.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Evtero;
using SF.Common.Device;

namespace BRITEVEX.Android.Common
{
    public class AndroidVibrationService : IVibrationService
    {
        private readonly IThreadEnvironment _threadEnvironment;

        private Vibrator _vibrator;

        public AndroidVibrationService(Activity activity, IThreadEnvironment threadEnvironment)
        {
            _threadEnvironment = threadEnvironment;
            
            _threadEnvironment.Marshal(() =>
            {
                _vibrator = (Vibrator)activity.GetSystemService(Context.VibratorService);
            });
        }
        
        public void Vibrate(TimeSpan time)
        {
            _threadEnvironment.Marshal(() =>
            {
                // HasVibrator only exists from Honeycomb on, so older versions skip the check and
                // always call the vibrator.
                if (Build.VERSION.SdkInt < BuildVersionCodes.Honeycomb ||
                    _vibrator.HasVibrator)
                {
                    // The duration is truncated to whole milliseconds; for example, 1.9 ms becomes
                    // 1.
                    _vibrator.Vibrate((long)time.TotalMilliseconds);
                }
            });
        }

        public void CancelVibration()
        {
            _threadEnvironment.Marshal(() =>
            {
                if (Build.VERSION.SdkInt < BuildVersionCodes.Honeycomb ||
                    _vibrator.HasVibrator)
                {
                    _vibrator.Cancel();
                }
            });
        }
    }
}
