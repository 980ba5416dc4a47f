/*
 * Raw decoded frames carry a frame number and native plane pointers, and the YUV variant adds U, V
 * and alpha pointers.
 */
namespace Evtero.Video
{
    public class VideoFrameRaw
    {
        public int FrameNumber;

        public nint FrameBuffer;
    }

    public class VideoFrameYuvRaw : VideoFrameRaw
    {
        public nint UBuffer;

        public nint VBuffer;

        public nint ABuffer;
    }
}
