/*
 * Plays interval children one after another. The constructor records each child's start offset and
 * sums the durations. Update steps the current child; when it finishes, the next child is begun
 * and stepped in the same frame with the time that has passed since its start offset. A long frame
 * can therefore run through several children.
 */
using System.Collections.Generic;

namespace Evtero.Actions.Interval
{
	public class SequenceInterval : AbstractIntervalAction
	{
		readonly float[] _times;

		int _index;
		
		public readonly AbstractIntervalAction[] ChildActions;

		public SequenceInterval(params AbstractIntervalAction[] actions)
		{
			_index = 0;
			ChildActions = actions;
			_times = new float[actions.Length];
			var duration = DurationInMilliseconds;
			for(var i = 0; i < actions.Length; ++i)
			{
				// Durations of 100, 200 and 50 give offsets 0, 100 and 300, and a total of 350.
				_times[i] = duration;
				duration += actions[i].DurationInMilliseconds;
			}
			DurationInMilliseconds = duration;
		}

		public SequenceInterval(IReadOnlyList <AbstractIntervalAction> actions)
			: this(ArrayUtils.GetArray(actions))
		{
		}

		public override void Begin()
		{
			base.Begin();
			_index = 0;
			// Needs at least one child; an empty array makes this index throw.
			ChildActions[_index].Begin();
		}
			
		public override void End()
		{
			if(!IsDone)
			{
				ChildActions[_index].End();
				for(var i = _index + 1; i < ChildActions.Length; ++i)
				{
					// Skipped children are begun and ended, so their End logic still runs before
					// the sequence is marked done.
					ChildActions[i].Begin();
					ChildActions[i].End();
				}
				_index = ChildActions.Length - 1;
			}
			base.End();
		}

		protected override bool Update(float elapsedtime, float lastupdatetime)
		{
			var action = ChildActions[_index];
			while(action.Step(lastupdatetime))
			{
				if(_index < ChildActions.Length - 1)
				{
					++_index;
					action = ChildActions[_index];
					action.Begin();
					// If elapsed is 150 when the first child above ends, the second child starts
					// with 50. The clamp keeps this value from going negative.
					lastupdatetime = elapsedtime - _times[_index];
					if(lastupdatetime < 0)
					{
						lastupdatetime = 0;
					}
				}
				else
				{
					return true;
				}
			}
			return false;
		}

		public override IReadOnlyList<AbstractAction> GetInnerActions()
		{
			return ChildActions;
		}
	}
}
