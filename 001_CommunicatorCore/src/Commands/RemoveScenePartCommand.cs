/*
 * Command removing a selected scene part; WithSelf is a flag carried along with it.
 */
namespace Communicator.Core.Commands
{
    public class RemoveScenePartCommand
    {
        public NodeSelector Selector { get; set; }

        public bool WithSelf { get; set; }
    }
}
