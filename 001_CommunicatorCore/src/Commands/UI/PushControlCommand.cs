/*
 * Command pushing a selected control. CheckPushed defaults to true, and a separate selector names
 * the control to check.
 */
namespace Communicator.Core.Commands.UI
{
    public sealed class PushControlCommand
    {
        public PushControlCommand()
        {
            CheckPushed = true;
        }

        public bool CheckPushed { get; set; }

        public NodeSelector ControlSelector { get; set; }

        public NodeSelector CheckPushedControlSelector { get; set; }
    }
}
