/*
 * Bundles the interval actions and the connectors produced alongside them.
 */
using Evtero.Actions.Interval;
using Evtero.Components;

namespace Evtero.Scene.Builders.V3
{
	public struct ActionBuilderResult
	{
        public AbstractIntervalAction[] Actions;
        public IConnector[] Connectors;
	}
}
