using System;
using Evtero.Actions.Interval;

namespace Evtero.Actions
{
	/// <summary>
	/// An interval action with zero duration that calls the delegate once per Begin. End before the
	/// first Step still calls it when once is true.
	/// </summary>
	public class FuncIntervalAction : AbstractIntervalAction
	{
		readonly Action _action;
		readonly bool _doActionOnEnd;
		bool _finished;

		public FuncIntervalAction(Action action, bool once = true)
		{
			_action = action;
			// Zero duration lets sequence timing treat this action as instant.
			DurationInMilliseconds = 0;
			_doActionOnEnd = once;
		}

		protected override bool Update(float elapsedtime, float lastupdatetime)
		{
			if(!_finished)
			{
				_finished = true;
				_action();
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
			base.End();
			if(!_finished && _doActionOnEnd)
			{
				_finished = true;
				_action();
			}
		}
	}
}
