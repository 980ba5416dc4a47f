/*
 * Wraps the array of states produced by state building.
 */
using Evtero.Fsm;

namespace Evtero.Scene.Builders.V3
{
    public struct StateBuilderResult
    {
		public AbstractState[] States;
    }
}
