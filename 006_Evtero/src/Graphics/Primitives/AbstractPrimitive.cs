/*
 * Holds one drawable shape: its primitive type, vertex layout, 16-bit index array and vertex
 * array. The fields are readonly but the arrays they hold are not, so subclasses fill them in
 * their constructors and some, such as RayCast, change vertex data afterwards.
 */
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics.Primitives
{
    public class AbstractPrimitive<T>
    {
        #region Properties

        public readonly PrimitiveType PrimitiveType;
        public readonly LayoutDescription LayoutDescription;
        public readonly ushort[] Indices;
        public readonly T[] Vertices;

        #endregion
        #region Constructors

        protected AbstractPrimitive(PrimitiveType primitiveType, LayoutDescription layoutDescription,
                                    ushort[] indices, T[] vertices)
        {
            PrimitiveType = primitiveType;
            LayoutDescription = layoutDescription;
            Indices = indices;
            Vertices = vertices;
        }

        #endregion
    }
}
