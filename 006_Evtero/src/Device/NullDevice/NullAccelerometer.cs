/*
 * Accelerometer that always reports zero acceleration and whose Start and Stop do nothing.
 */
namespace Evtero.Device.NullDevice
{
	public class NullAccelerometer : IAccelerometer
	{
		public Vector3D Acceleration
		{
			get
			{
				return Vector3D.Zero;
			}
		}

		public void Start()
		{
		}

		public void Stop()
		{
		}
	}
}
