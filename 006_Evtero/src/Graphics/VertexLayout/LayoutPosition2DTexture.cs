/*
 * A layout of a 2D position and a texture coordinate in one slot, with a stride of twice the
 * Vector2D size. These match the Position and TextureCoordinates values set in QuadVertices.
 */
using System.Runtime.InteropServices;

namespace Evtero.Graphics.VertexLayout
{
    public class LayoutPosition2DTexture
    {
        public static LayoutDescription CreateDescription(int intType)
        {
            int sizeofPosition = Marshal.SizeOf(typeof (Vector2D));
            return new LayoutDescription(
                intType,
                new[] { sizeofPosition * 2 },
                new VertexElement(0, VertexFormat.Vector2D, VertexUsage.Position),
                new VertexElement(sizeofPosition, VertexFormat.Vector2D, VertexUsage.TextureCoordinate)
                );
        }

        /// <summary>
        /// Set before Description, which reads it.
        /// </summary>
        public static readonly int IntType = LayoutIntTypes.Type2Int.RegisterType<LayoutPosition2DTexture>();
        public static readonly LayoutDescription Description = CreateDescription(IntType);
    }
}
