/*
 * A two-slot layout for instanced quads. Slot 0 holds per-vertex position and texture coordinate,
 * and slot 1 holds per-instance records with step 1.
 */
using System.Runtime.InteropServices;

namespace Evtero.Graphics.VertexLayout
{
    public class LayoutPosition2DTransformColorTexture
    {
        public static LayoutDescription CreateDescription(int intType)
        {
            int sizeofVector2D = Marshal.SizeOf(typeof (Vector2D));
            int sizeofVector4D = Marshal.SizeOf(typeof (Vector4D));
            int sizeofMatrix2D = Marshal.SizeOf(typeof (Matrix2D));
            int sizeofColor = Marshal.SizeOf(typeof (Color));
            return new LayoutDescription(
                intType,
                new[]{ sizeofVector2D * 2, sizeofVector2D * 5 + sizeofMatrix2D + sizeofColor },
                new VertexElement(0, VertexFormat.Vector2D, VertexUsage.Position, 0, 0),
                new VertexElement(sizeofVector2D, VertexFormat.Vector2D, VertexUsage.TextureCoordinate, 0, 0),
                new VertexElement(0, VertexFormat.Vector4D, VertexUsage.Position, 1, 1),
                new VertexElement(sizeofVector4D, VertexFormat.Vector4D, VertexUsage.TextureCoordinate, 1, 1),
                new VertexElement(sizeofVector4D * 2, VertexFormat.Vector2D, VertexUsage.Origin, 1, 1),
                new VertexElement(sizeofVector4D * 2 + sizeofVector2D, VertexFormat.Matrix2D, VertexUsage.Transform, 1, 1),
                new VertexElement(sizeofVector4D * 2 + sizeofVector2D + sizeofMatrix2D, VertexFormat.Color, VertexUsage.Color, 1, 1)
                );
        }

        /// <summary>
        /// Registered before Description is created from it.
        /// </summary>
        public static readonly int IntType = LayoutIntTypes.Type2Int.RegisterType<LayoutPosition2DTransformColorTexture>();
        public static readonly LayoutDescription Description = CreateDescription(IntType);
    }
}
