/*
 * Describes a decoded video: frame count, rate, sizes, frame format and alpha. The YUV subclass
 * adds chroma and alpha buffer sizes and the UV texture coordinate scale used when sampling
 * chroma.
 */
namespace Evtero.Video
{
    public class VideoDescription
    {
        public VideoFrameFormat FrameFormat;

        public uint FrameWidth;

        public uint FrameHeight;

        public uint TotalFrames;

        public float FrameRate;

        public bool Alpha;

        public bool PremultAlpha;

        public Size FrameBufferSize;
    }

    public class VideoDescriptionYuv : VideoDescription
    {
        public Size UBufferSize;

        public Size VBufferSize;

        public Size ABufferSize;

        public Vector2D UvTexCoordScale;
    }
}
