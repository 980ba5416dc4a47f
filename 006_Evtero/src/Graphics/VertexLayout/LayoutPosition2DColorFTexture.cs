/*
 * A layout of position, texture coordinate and floating-point ColorF in one slot. The color starts
 * after two Vector2D values, and the stride is two Vector2D plus one ColorF.
 */
using System.Runtime.InteropServices;

namespace Evtero.Graphics.VertexLayout
{
    public class LayoutPosition2DColorFTexture
    {
        public static LayoutDescription CreateDescription(int intType)
        {
            int sizeofPosition = Marshal.SizeOf(typeof(Vector2D));
            int sizeofColor = Marshal.SizeOf(typeof(ColorF));
            return new LayoutDescription(
                intType,
                new[] { sizeofPosition * 2 + sizeofColor },
                new VertexElement(0, VertexFormat.Vector2D, VertexUsage.Position),
                new VertexElement(sizeofPosition, VertexFormat.Vector2D, VertexUsage.TextureCoordinate),
                new VertexElement(sizeofPosition * 2, VertexFormat.ColorF, VertexUsage.Color)
                );
        }

        /// <summary>
        /// Declared before Description, so IntType is already set when CreateDescription runs
        /// during static initialization.
        /// </summary>
        public static readonly int IntType = LayoutIntTypes.Type2Int.RegisterType<LayoutPosition2DColorFTexture>();
        public static readonly LayoutDescription Description = CreateDescription(IntType);
    }
}
