/*
 * Runs interval children side by side. Begin starts all of them, every Update steps each one with
 * the same frame time, and the group finishes when all children report done. Its duration is the
 * longest child duration, which containers such as SequenceInterval read to lay out time.
 */
using System.Collections.Generic;

namespace Evtero.Actions.Interval
{
	public class ParallelInterval : AbstractIntervalAction
	{
		public readonly AbstractIntervalAction[] ChildActions;

		public ParallelInterval(params AbstractIntervalAction[] actions)
		{
			// Starts at -1, so an empty list gives a duration of -1.
			var max = -1;

			ChildActions = actions;
			for(var i = 0; i < actions.Length; ++i)
			{
				if(max < actions[i].DurationInMilliseconds)
				{
					max = actions[i].DurationInMilliseconds;
				}
			}
			DurationInMilliseconds = max;
		}

		public ParallelInterval(IReadOnlyList <AbstractIntervalAction> actions)
			: this(ArrayUtils.GetArray(actions))
		{
		}

		public override void Begin()
		{
			base.Begin();

			for(var i = 0; i < ChildActions.Length; ++i)
			{
				ChildActions[i].Begin();
			}
		}

		public override void End()
		{
			for(var i = 0; i < ChildActions.Length; ++i)
			{
				ChildActions[i].End();
			}
			base.End();
		}

		protected override bool Update(float elapsedtime, float lastupdatetime)
		{
			var finished = true;
			for(var i = 0; i < ChildActions.Length; i++)
			{
				// &= does not short-circuit, so every child is stepped each frame. Children that
				// have finished return true from Step without doing any work.
				finished &= ChildActions[i].Step(lastupdatetime);
			}
			return finished;
		}

		public override IReadOnlyList<AbstractAction> GetInnerActions()
		{
			return ChildActions;
		}
	}
}
