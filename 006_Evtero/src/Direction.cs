/*
 * Horizontal is 0, so it is this enum's default value.
 */
namespace Evtero
{
    public enum Direction
    {
        Horizontal,
        Vertical
    }
}
