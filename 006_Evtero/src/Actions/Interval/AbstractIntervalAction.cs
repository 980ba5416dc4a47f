/*
 * Base for actions with a fixed duration. By default Update finishes once the accumulated elapsed
 * time reaches DurationInMilliseconds, so Step must be given milliseconds.
 */
using System;

namespace Evtero.Actions.Interval
{
	public abstract class AbstractIntervalAction : AbstractAction
	{
		public int DurationInMilliseconds;

		public float DurationInSeconds
		{
			get
			{
				return DurationInMilliseconds * 0.001f;
			}
			set
			{
				// Rounded to the nearest millisecond, so 0.25 seconds becomes 250.
				DurationInMilliseconds = (int)Math.Round(value * 1000);
			}
		}

		protected override bool Update(float elapsedtime, float lastupdatetime)
		{
			// A negative duration never completes by time.
			return DurationInMilliseconds >= 0 && elapsedtime >= DurationInMilliseconds;
		}
	}
}
