/*
 * Static or dynamic buffer usage; Static is 0, so it is the default value.
 */
namespace Evtero.Graphics.Buffers
{
    public enum BufferUsage
    {
        Static,
        Dynamic
    }
}
