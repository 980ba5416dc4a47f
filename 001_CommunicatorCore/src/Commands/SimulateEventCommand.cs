/*
 * Command pairing an Evtero event with the node selector it is simulated on.
 */
using Evtero.Events;

namespace Communicator.Core.Commands
{
    public sealed class SimulateEventCommand
    {
        public Event Event { get; set; }

        public NodeSelector NodeSelector { get; set; }
    }
}
