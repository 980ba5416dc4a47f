/*
 * Outline of a width by height rectangle with one corner at the origin, drawn as a line list.
 */
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics.Primitives
{
    public class EmptyRectangle : AbstractPrimitive<Vector2D>
    {
        #region Constructors

        /// <summary>
        /// Index pairs 0-1, 1-2, 2-3 and 3-0 trace the four edges, and the last pair closes the
        /// outline back at (0, 0).
        /// </summary>
        public EmptyRectangle(int width, int height) 
            : base(PrimitiveType.LineList, 
                   LayoutPosition2D.Description,
                   new ushort[] { 0, 1, 1, 2, 2, 3, 3, 0 },
                   new Vector2D[] { new Vector2D(0, 0),
                                    new Vector2D(width, 0),
                                    new Vector2D(width, height),
                                    new Vector2D(0, height)})
        { }

        #endregion
    }
}
