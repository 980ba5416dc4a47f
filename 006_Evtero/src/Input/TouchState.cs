/*
 * Touch phases; Unknown is 0, so it is the default before any touch phase is set.
 */
namespace Evtero.Input
{
    public enum TouchState
    {
        Unknown,
        Begin,
        Move,
        End
    }
}
