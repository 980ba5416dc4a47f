/*
 * Wraps the array of rules produced by rule building.
 */
using Evtero.Rules;

namespace Evtero.Scene.Builders.V3
{
	public struct RuleBuilderResult
	{
        public AbstractRule[] Rules;
	}
}
