/*
 * Size, color and premultiplied flag; a default instance has Premultiplied false.
 */
namespace Evtero.Graphics
{
    public struct TextureDescription
    {
        public Size Size;
        public Color Color;
        public bool Premultiplied;
    }
}
