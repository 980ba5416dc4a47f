/*
 * Texture-backed YUV frame: chroma and alpha textures plus the chroma coordinate scale.
 */
using Evtero.Graphics;

namespace Evtero.Video
{
    public class VideoFrameYuv : VideoFrame
    {
        public Texture2D UTexture;

        public Texture2D VTexture;

        public Texture2D ATexture;

        public Vector2D UvCoordinateScale;
    }
}
