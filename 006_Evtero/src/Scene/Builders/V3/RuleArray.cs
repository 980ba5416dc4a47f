/*
 * Pairs a rule array with a current write position, the same shape ActionArray has for actions.
 */
using Evtero.Rules;

namespace Evtero.Scene.Builders.V3
{
	public class RuleArray
	{
		#region Members

		public AbstractRule[] Rules;
		public int CurrentIndex;

		#endregion
	}
}
