/*
 * Inclinometer with no sensor behind it: Attitude is always zero, so OrientedAttitude is zero in
 * every orientation, and Start, Stop and Dispose do nothing.
 */
using Evtero.Platform;

namespace Evtero.Device.NullDevice
{
	public class NullInclenometr : AbstractInclenometr
	{
		public NullInclenometr(IGameView gameView) : base(gameView)
		{
		}

		protected override void Dispose(bool disposing)
		{
		}

		public override Vector3D Attitude
		{
			get
			{
				return Vector3D.Zero;
			}
		}

		public override void Start()
		{

		}

		public override void Stop()
		{

		}
	}
}
