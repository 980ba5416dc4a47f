/*
 * Plain data holder pairing interval actions with connectors and a current position index.
 */
using Evtero.Actions.Interval;

namespace Evtero.Scene.Builders.V3
{
    public class ActionArray
    {
        public AbstractIntervalAction[] Actions;
        public IConnector[] Connectors;
        public int CurrentIndex;
    }
}
