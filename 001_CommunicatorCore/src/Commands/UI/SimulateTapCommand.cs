/*
 * Command simulating a tap on the node its selector picks.
 */
namespace Communicator.Core.Commands.UI
{
    public sealed class SimulateTapCommand
    {
        public NodeSelector NodeSelector { get; set; }
    }
}
