/*
 * Runs the Action delegate once, either on the first Step or, when doActionOnEnd is set, on an
 * early End.
 */
using System;

namespace Evtero.Actions
{
	public class FuncAction : AbstractFuncAction
	{
		public Action Action;

		protected override void DoFunction()
		{
			Action();
		}

		public FuncAction(Action action, bool doActionOnEnd = true)
			: base(doActionOnEnd)
		{
			Action = action;
		}
	}
}
