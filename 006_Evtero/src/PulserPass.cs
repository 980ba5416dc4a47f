/*
 * Pulses each registered item once per pass, passing the shared FrameUid and the elapsed time in
 * milliseconds as a float.
 */
namespace Evtero
{
	public class PulserPass : AbstractPass<IManualFramePulse>
	{
		public uint FrameUid;

		public PulserPass (int capacity) : base (capacity)
		{
		}

		protected override void DoPass (GameTime time)
		{
			float deltaTime = (float) time.ElapsedTime.TotalMilliseconds;
			for (int i = 0; i < this.ItemsInternal.Count; i++)
				this.ItemsInternal [i].Pulsate (this.FrameUid, deltaTime);
		}
	}
}
