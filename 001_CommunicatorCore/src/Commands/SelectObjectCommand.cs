/*
 * Command selecting the object that Selector picks.
 */
namespace Communicator.Core.Commands
{
    public class SelectObjectCommand
    {
        public NodeSelector Selector { get; set; }
    }
}
