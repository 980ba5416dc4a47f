/*
 * One sprite frame's offset, source area, size and nine-patch rectangle, with sequential
 * 4-byte-packed memory layout.
 */
using System.Runtime.InteropServices;

namespace Evtero.Resource.Sprite
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct SpriteFrameResource
    {
        public Point Offset;
        public Rectangle SourceRectangle;
        public Size Dimension;
        public Rectangle NinePatch;
    }
}
