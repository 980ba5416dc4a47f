/*
 * Command pairing a node selector with ObjectState flags and a MaxObjects count, for queries over
 * several objects.
 */
namespace Communicator.Core.Commands
{
    public class GetMultipleObjectsCommand
    {
        public ObjectState State { get; set; }

        public NodeSelector Selector { get; set; }

        public int MaxObjects { get; set; }
    }
}
