/*
 * An action that runs an empty interval action for the duration given to the constructor.
 */
using Evtero.Ext;
using Evtero.Actions.Interval;

namespace BRITEVEX.Machines.Slots.Components.Actions
{
	public class DelayAction : BaseAction
	{
		private readonly int _duration;

		public DelayAction(int duration)
		{
			_duration = duration;
		}

		protected override AbstractIntervalAction Build() { return new EmptyIntervalAction().WithDuration(_duration); }
	}
}
