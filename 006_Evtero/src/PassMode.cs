/*
 * Once is 0, so a default PassMode reads Once.
 */
namespace Evtero
{
    public enum PassMode
    {
        Once,
        Repeat
    }
}
