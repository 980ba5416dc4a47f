/*
 * A layout with only a 2D position at offset 0, in one slot whose stride is the size of Vector2D.
 */
using System.Runtime.InteropServices;

namespace Evtero.Graphics.VertexLayout
{
    public class LayoutPosition2D
    {
        public static LayoutDescription CreateDescription(int intType)
        {
            int sizeofPosition = Marshal.SizeOf(typeof(Vector2D));
            return new LayoutDescription(
                intType,
                new[] { sizeofPosition },
                new VertexElement(0, VertexFormat.Vector2D, VertexUsage.Position)
                );
        }

        /// <summary>
        /// This must stay above Description, because static fields initialize in textual order and
        /// CreateDescription reads IntType.
        /// </summary>
        public static readonly int IntType = LayoutIntTypes.Type2Int.RegisterType<LayoutPosition2D>();
        public static readonly LayoutDescription Description = CreateDescription(IntType);
    }
}
