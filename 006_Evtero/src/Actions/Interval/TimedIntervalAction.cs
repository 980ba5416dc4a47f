/*
 * Runs an action over a fixed duration, restarting it each time it finishes while Iterations is 0
 * or not yet reached, and raising Loop with the pass count. Completion comes only from the base
 * duration check. Once the passes run out, the child stays done until the time is up.
 */
using System;
using System.Collections.Generic;

namespace Evtero.Actions.Interval
{
	public class TimedIntervalAction: AbstractIntervalAction
	{
		uint _iteration;

		public readonly AbstractAction Action;

		public int Iterations;

		public event Action <uint> Loop;

		public TimedIntervalAction(AbstractAction action, float duration)
		{
			Action = action;
			DurationInMilliseconds = (int)duration;
		}

		/// <summary>
		/// Leaves the duration at 0, so the first Step finishes the action unless a duration is
		/// set.
		/// </summary>
		public TimedIntervalAction(AbstractAction action)
		{
			Action = action;
		}

		public uint Iteration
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
				++_iteration;
				if(_iteration < Iterations || Iterations == 0)
				{
					Action.Begin();
					if(Loop != null)
					{
						Loop(Iteration);
					}
				}
			}
			return base.Update(elapsedtime, lastupdatetime);
		}

		public override IReadOnlyList<AbstractAction> GetInnerActions()
		{
			return new []{Action};
		}
	}
}
