/*
 * Carries a signal's name, its source object and its untyped argument list.
 */
namespace Evtero.Scene.V2.Builders.V2
{
	public struct SignalRuleContext
	{
		public string SignalName;
		public object SignalSource;
		public object[] Params;
	}
}
