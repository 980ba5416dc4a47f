/*
 * Add is 0 and the default; Mask comes last at 5.
 */
namespace Evtero.Graphics
{
    public enum TextureFunction
    {
        Add,
        Modulate,
        Blend,
        Replace,
        Keep,
        Mask
    }
}
