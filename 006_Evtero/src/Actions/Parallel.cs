/*
 * Runs plain child actions side by side. Begin starts each child, and every Update steps all of
 * them with the same frame time. The group is done once each child reports done. End ends each
 * child first and then ends the group.
 */
using System.Collections.Generic;

namespace Evtero.Actions
{
	public class Parallel : AbstractAction
	{
		public readonly AbstractAction[] ChildActions;

		public Parallel(params AbstractAction[] actions)
		{
			ChildActions = actions;
		}

		public Parallel(IReadOnlyList <AbstractAction> actions)
			: this(ArrayUtils.GetArray(actions))
		{
		}

		public override void Begin()
		{
			base.Begin();
			for(int i = ChildActions.Length, j = 0; j < i; ++j)
			{
				ChildActions[j].Begin();
			}
		}

		public override void End()
		{
			for(int i = ChildActions.Length, j = 0; j < i; ++j)
			{
				ChildActions[j].End();
			}
			base.End();
		}

		protected override bool Update(float elapsedtime, float lastupdatetime)
		{
			var finished = true;
			for(var i = 0; i < ChildActions.Length; i++)
			{
				finished &= ChildActions[i].Step(lastupdatetime);
			}
			return finished;
		}

		public override IReadOnlyList <AbstractAction> GetInnerActions()
		{
			return ChildActions;
		}
	}
}
