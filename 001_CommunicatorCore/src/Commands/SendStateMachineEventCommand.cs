/*
 * Command sending a named event to the state machine at Selector.
 */
namespace Communicator.Core.Commands
{
    public class SendStateMachineEventCommand
    {
        public string EventName { get; set; }

        public NodeSelector Selector { get; set; }
    }
}
