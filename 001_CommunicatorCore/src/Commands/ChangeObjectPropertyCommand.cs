/*
 * Command setting the named property to Value on the nodes that Selector picks.
 */
namespace Communicator.Core.Commands
{
    public class ChangeObjectPropertyCommand
    {
        public string PropertyName { get; set; }

        public object Value { get; set; }

        public NodeSelector Selector { get; set; }
    }
}
