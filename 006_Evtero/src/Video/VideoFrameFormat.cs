/*
 * Frame pixel format. Rgb is zero, so an unset field defaults to it, and Yuv is one.
 */
namespace Evtero.Video
{
    public enum VideoFrameFormat
    {
        Rgb,
        Yuv
    }
}
