/*
 * Repeats one action a set number of times, or endlessly when the count is 0. Each time the child
 * finishes, Update counts the pass. It then either begins the child again and raises Loop with the
 * new count, or returns true once the count reaches TotalIterations. Unlike RepeatInterval, it has
 * no duration.
 */
using System;

namespace Evtero.Actions
{
	public class Repeat : AbstractAction
	{
		public readonly int TotalIterations;

		int _iteration;

		public readonly AbstractAction Action;

		public event Action <int> Loop;

		public Repeat(AbstractAction action)
			: this(action, 0)
		{
		}

		public Repeat(AbstractAction action, int iterations)
		{
			Action = action;
			TotalIterations = iterations;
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
	}
}
