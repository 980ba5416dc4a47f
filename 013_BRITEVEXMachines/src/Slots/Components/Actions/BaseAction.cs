/*
 * An interval action that builds its inner action once, on the first Begin, reuses it on later
 * Begins and forwards Begin, End and each step to it.
 */
using Evtero.Ext;
using Evtero.Actions.Interval;

namespace BRITEVEX.Machines.Slots.Components.Actions
{
	public abstract class BaseAction : AbstractIntervalAction
	{
		private Evtero.Actions.AbstractAction _action;
		protected abstract AbstractIntervalAction Build();

		public override void Begin()
		{
			_action = _action ?? Build();
			base.Begin();
			if (_action != null)
				_action.Begin();
		}

		public override void End()
		{
			if (_action != null)
				_action.End();
			base.End();
		}

		/// <summary>
		/// Done at once when Build returned null; otherwise done when the inner action is.
		/// </summary>
		protected override bool Update(float elapsedtime, float lastupdatetime)
		{
			if (_action == null)
				return true;
			_action.Step(lastupdatetime);
			return _action.IsDone;
		}
	}
}
