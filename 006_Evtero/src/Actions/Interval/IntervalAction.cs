/*
 * Wraps a plain action as an interval action. It finishes once the wrapped action reports done and
 * elapsed time reaches DurationInMilliseconds. That duration stays 0 unless set, so by default the
 * wrapper ends together with the wrapped action.
 */
namespace Evtero.Actions.Interval
{
	public class IntervalAction : AbstractIntervalAction
	{
		readonly AbstractAction _action;

		public IntervalAction(AbstractAction action)
		{
			_action = action;
		}

		public AbstractAction Action
		{
			get { return _action; }
		}

		public override void Begin()
		{
			base.Begin();
			_action.Begin();
		}

		public override void End()
		{
			base.End();
			_action.End();
		}

		protected override bool Update(float elapsedtime, float lastupdatetime)
		{
			return _action.Step(lastupdatetime) && base.Update(elapsedtime, lastupdatetime);
		}
	}
}
