/*
 * Describes a vertex layout: an integer type id, one stride per vertex buffer slot, and the
 * elements with their byte offsets.
 */
namespace Evtero.Graphics.VertexLayout
{
    public class LayoutDescription
    {
        public readonly int IntType;
        public readonly int[] Stride;
        public readonly VertexElement[] Elements;

        public LayoutDescription(int intType, int[] stride, params VertexElement[] elements)
        {
            IntType = intType;
            Stride = stride;
            Elements = elements;
        }
    }
}
