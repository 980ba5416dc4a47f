/*
 * Vibration device whose Vibrate and Cancel calls both do nothing.
 */
namespace Evtero.Device.NullDevice
{
	public class NullVibrationDevice : IVibrationDevice
	{
		public void Vibrate(int milliseconds)
		{
		}

		public void Cancel()
		{
		}
	}
}
