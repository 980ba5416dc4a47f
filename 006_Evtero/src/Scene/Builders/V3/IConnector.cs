/*
 * Attaches an interval action to a component member, identified by memberIndex together with the
 * node's property and method holders.
 */
using Evtero.Actions.Interval;
using Evtero.Components;

namespace Evtero.Scene.Builders.V3
{
    public interface IConnector
    {
		void Connect(AbstractIntervalAction action, IReflectComponent component, NodeReflectInfo reflectInfo, uint memberIndex);
    }
}
