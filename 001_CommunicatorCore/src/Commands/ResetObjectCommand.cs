/*
 * Command resetting the object that Selector picks.
 */
namespace Communicator.Core.Commands
{
    public class ResetObjectCommand
    {
        public NodeSelector Selector { get; set; }
    }
}
