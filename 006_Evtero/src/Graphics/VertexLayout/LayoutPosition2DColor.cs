/*
 * A layout with a 2D position followed by a Color, in one slot whose stride is their combined
 * size.
 */
using System.Runtime.InteropServices;

namespace Evtero.Graphics.VertexLayout
{
    public class LayoutPosition2DColor
    {
        public static LayoutDescription CreateDescription(int intType)
        {
            int sizeofPosition = Marshal.SizeOf(typeof(Vector2D));
            int sizeofColor = Marshal.SizeOf(typeof(Color));
            return new LayoutDescription(
                intType,
                new[] { sizeofPosition + sizeofColor },
                new VertexElement(0, VertexFormat.Vector2D, VertexUsage.Position),
                new VertexElement(sizeofPosition, VertexFormat.Color, VertexUsage.Color)
                );
        }

        /// <summary>
        /// Registering the type gives the id that Description needs. Static fields initialize top
        /// to bottom, so this must come first.
        /// </summary>
        public static readonly int IntType = LayoutIntTypes.Type2Int.RegisterType<LayoutPosition2DColor>();
        public static readonly LayoutDescription Description = CreateDescription(IntType);
    }
}
