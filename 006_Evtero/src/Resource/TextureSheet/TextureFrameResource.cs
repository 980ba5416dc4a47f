/*
 * Names a texture and the source rectangle a frame occupies within it.
 */
namespace Evtero.Resource.TextureSheet
{
    public struct TextureFrameResource
    {
        public string TextureName;
        public Rectangle SourceFrame;
    }
}
