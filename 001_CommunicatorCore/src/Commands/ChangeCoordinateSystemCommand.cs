/*
 * Command carrying one rectangle, of type RectangleSubstitute, for changing the coordinate system.
 */
namespace Communicator.Core.Commands
{
    public class ChangeCoordinateSystemCommand
    {
        public RectangleSubstitute Rectangle { get; set; }
    }
}
