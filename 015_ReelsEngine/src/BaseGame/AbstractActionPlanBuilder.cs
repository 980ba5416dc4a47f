/*
 * Declares an empty abstract base whose only constructor is protected.
 */
using Evtero.Actions;
using Evtero.Actions.Interval;


namespace ReelsEngine.BaseGame
{
	public abstract class AbstractActionPlanBuilder
	{
		protected AbstractActionPlanBuilder()
		{}
	}
}
