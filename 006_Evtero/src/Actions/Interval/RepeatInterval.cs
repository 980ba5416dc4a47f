/*
 * Repeats one interval action a set number of times, or without end when the count is 0. When the
 * child finishes, Update counts the pass. Unless the count is reached, it begins the child again
 * and raises Loop with the pass number.
 */
using System;
using System.Collections.Generic;

namespace Evtero.Actions.Interval
{
	public class RepeatInterval : AbstractIntervalAction
	{
		public readonly int TotalIterations;

		int _iteration;

		public readonly AbstractIntervalAction Action;

		public event Action <int> Loop;

		public RepeatInterval(AbstractIntervalAction action)
			: this(action, 0)
		{
		}

		public RepeatInterval(AbstractIntervalAction action, int iterations)
		{
			Action = action;
			TotalIterations = iterations;
			// With 0 iterations the duration is also 0, but completion is decided by the count,
			// not by time.
			DurationInMilliseconds = action.DurationInMilliseconds * TotalIterations;
		}

		public int Iteration
		{
			get
			{
				return _iteration;
			}
		}

		public override void Begin()
		{
			base.Begin();
			_iteration = 0;
			Action.Begin();
		}

		public override void End()
		{
			Action.End();
			base.End();
		}

		protected override bool Update(float elapsedtime, float lastupdatetime)
		{
			if(Action.Step(lastupdatetime))
			{
				// With 3 iterations the child finishes three times, and _iteration goes 1, 2, 3;
				// the third pass returns true without restarting. With 0, the counter keeps rising
				// and never matches.
				if(_iteration < TotalIterations || TotalIterations == 0)
				{
					++_iteration;
				}
				if(_iteration != TotalIterations)
				{
					Action.Begin();
					if(Loop != null)
					{
						Loop(Iteration);
					}
					return false;
				}
				return true;
			}
			return false;
		}

		public override IReadOnlyList<AbstractAction> GetInnerActions()
		{
			return new[] { Action };
		}
	}
}
