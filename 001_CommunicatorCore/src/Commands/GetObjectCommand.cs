/*
 * Command asking for one object by selector, with ObjectState flags.
 */
namespace Communicator.Core.Commands
{
    public class GetObjectCommand
    {
        public ObjectState State { get; set; }

        public NodeSelector Selector { get; set; }
    }
}
