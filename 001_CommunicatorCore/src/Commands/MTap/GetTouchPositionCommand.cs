/*
 * Command asking for the touch position of the node at Path.
 */
namespace Communicator.Core.Commands.MTap
{
    public class GetTouchPositionCommand
    {
        public NodePath Path { get; set; }
    }
}
