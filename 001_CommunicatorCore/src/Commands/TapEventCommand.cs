/*
 * Command tapping the node at Path; Duration defaults to 1000.
 */
namespace Communicator.Core.Commands {
    public class TapEventCommand {
        public TapEventCommand() {
            Duration = 1000;
        }

        public NodePath Path { get; set; }
        public int Duration { get; set; }
    }
}
