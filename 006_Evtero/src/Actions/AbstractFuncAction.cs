/*
 * Base for actions that run DoFunction once and finish on their first Step. If the action has not
 * fired yet and was built with doActionOnEnd, End runs DoFunction instead.
 */
namespace Evtero.Actions
{
	public abstract class AbstractFuncAction : AbstractAction
	{
		readonly bool _doActionOnEnd;
		bool _finished;

		protected abstract void DoFunction();
		
		protected AbstractFuncAction(bool doActionOnEnd)
		{
			_doActionOnEnd = doActionOnEnd;
		}

		protected override bool Update(float elapsedtime, float lastupdatetime)
		{
			if(!_finished)
			{
				_finished = true;
				DoFunction();
			}
			return true;
		}

		public override void Begin()
		{
			base.Begin();
			_finished = false;
		}

		public override void End()
		{
			// base.End runs first, so on this path Done fires before DoFunction. On the Step path,
			// DoFunction runs inside Update before Done.
			base.End();
			if(!_finished && _doActionOnEnd)
			{
				_finished = true;
				DoFunction();
			}
		}
	}
}
