/*
 * Does nothing but wait. The parameterless form keeps a duration of 0 and finishes on its first
 * Step.
 */
namespace Evtero.Actions.Interval
{
	/// <summary>
	/// Empty interval action.
	/// </summary>
	public class EmptyIntervalAction : AbstractIntervalAction
	{
		public EmptyIntervalAction(int durationInMilliseconds)
		{
			DurationInMilliseconds = durationInMilliseconds;
		}

		public EmptyIntervalAction()
		{
		}
	}
}
