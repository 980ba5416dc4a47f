using System;

namespace SF.Common.Device
{
    public interface IVibrationService
    {
        void Vibrate(TimeSpan time);

        void CancelVibration();
    }
}
