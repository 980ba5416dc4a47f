/*
 * Runs child actions one after another. Update steps only the current child. When that child
 * finishes, the next one is begun but first stepped on the following frame, so leftover time is
 * not carried over. End on an unfinished sequence ends the current child, then begins and ends
 * each remaining one so their End logic runs.
 */
using System.Collections.Generic;

namespace Evtero.Actions
{
	public class Sequence : AbstractAction
	{
		int _index;
		
		public readonly AbstractAction[] ChildActions;

		public Sequence(params AbstractAction[] actions)
		{
			_index = 0;
			ChildActions = actions;
		}

		public Sequence(IReadOnlyList <AbstractAction> actions)
			: this(ArrayUtils.GetArray(actions))
		{
		}

		public override void Begin()
		{
			base.Begin();
			_index = 0;
			ChildActions[_index].Begin();
		}

		public override void End()
		{
			if(!IsDone)
			{
				ChildActions[_index].End();
				for(var i = _index + 1; i < ChildActions.Length; ++i)
				{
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
			if(action.Step(lastupdatetime))
			{
				if(_index < ChildActions.Length - 1)
				{
					++_index;
					action = ChildActions[_index];
					action.Begin();
					return false;
				}
				return true;
			}
			return false;
		}

		public override IReadOnlyList <AbstractAction> GetInnerActions()
		{
			return ChildActions;
		}
	}
}
