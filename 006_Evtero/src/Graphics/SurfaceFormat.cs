/*
 * Unknown is 0 and the default. Count is 15, one past Alpha at 14, so it equals the number of
 * formats declared before it.
 */
namespace Evtero.Graphics
{
    public enum SurfaceFormat
    {
        Unknown,
        Rgb888,
        Rgba8888,
        Bgra8888,
        Rgb565,
        Rgba4444,
        Argb4444,
        Rgba5551,
        Argb1555,
        RgbPvrtc2,
        RgbaPvrtc2,
        RgbPvrtc4,
        RgbaPvrtc4,
        Luminance,
        Alpha,
        Count
    }
}
