/*
 * Vibrates the device for a given duration, or cancels vibration.
 */
using System;

namespace Core.Device
{
	public interface IVibrator
	{
		void Vibrate(TimeSpan time);
		void Cancel();
	}
}
