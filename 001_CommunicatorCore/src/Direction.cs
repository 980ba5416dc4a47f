/*
 * Four directions, numbered 0 to 3 as Down, Up, Left, Right.
 */
namespace Communicator.Core
{
    public enum Direction
    {
        Down,
        Up,
        Left,
        Right
    }
}
