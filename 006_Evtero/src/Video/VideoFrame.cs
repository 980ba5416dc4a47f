/*
 * Base for a decoded frame that has been uploaded into a texture, tagged with its frame number.
 */
namespace Evtero.Video
{
    public abstract class VideoFrame
    {
        public int FrameNumber;

        public Graphics.Texture2D FrameTexture;
    }
}
