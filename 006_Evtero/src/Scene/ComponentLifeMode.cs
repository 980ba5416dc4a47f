/*
 * Five component lifetime modes. Auto is the zero value, so an unset field defaults to it.
 */
namespace Evtero.Scene
{
    public enum ComponentLifeMode
    {
        Auto,
        Manual,
        Self,
        Independent,
        Tick
    }
}
