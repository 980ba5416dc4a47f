/*
 * Four PVRTC pixel formats with implicit values 0 to 3; RgbPvrtc2 is the default.
 */
namespace Evtero.Images
{
    public enum PvrPixelFormat
    {
        RgbPvrtc2,
        RgbaPvrtc2,
        RgbPvrtc4,
        RgbaPvrtc4,
    }
}
