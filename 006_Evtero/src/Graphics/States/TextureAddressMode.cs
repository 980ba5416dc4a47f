/*
 * Texture coordinate addressing modes with explicit values; Wrap is 0 and so the default.
 */
namespace Evtero.Graphics.States
{
    public enum TextureAddressMode
    {
        Wrap   = 0,
        Clamp  = 1,
        Mirror = 2
    }
}
