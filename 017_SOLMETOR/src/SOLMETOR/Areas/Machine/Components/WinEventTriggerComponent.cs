/*
 * On each spin response that has at least one winning line, publishes a Win signal on the machines
 * event aggregator. The handler does no async work and returns a completed task.
 */
using System.Threading.Tasks;
using Evtero;
using Evtero.Ext;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.Machine.Components
{
    public class WinEventTriggerComponent : SlotComponentBase, IEventHandler
    {
        private readonly MachinesEventAggregator _eventAggregator;

        public WinEventTriggerComponent(MachinesEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public Task HandleEvent(SpinResponseEx current, SpinResponseEx previous)
        {
            // Null win lines count as no win.
            if (current.WinLines != null && current.WinLines.Count > 0)
            {
                _eventAggregator.Win.OnNext(Unit.Nothing);
            }

            return TaskUtils.CompletedTask;
        }
    }
}
