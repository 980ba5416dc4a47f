/*
 * AsInterval returns an interval action unchanged and wraps any other action in an IntervalAction
 * with zero duration.
 */
namespace Evtero.Actions.Interval
{
	public static class IntervalActionExt
	{
		public static AbstractIntervalAction AsInterval(this AbstractAction action)
		{
			var interval = action as AbstractIntervalAction;
			if(interval != null)
			{
				return interval;
			}

			return new IntervalAction(action);
		}
	}
}
