/*
 * Solid width by height rectangle from the origin, made of two triangles.
 */
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics.Primitives
{
    public class FilledRectangle : AbstractPrimitive<Vector2D>
    {
        #region Constructors

        /// <summary>
        /// Vertices run (0,0), (w,0), (0,h), (w,h); the triangles (0,1,2) and (2,1,3) share the
        /// diagonal from (w,0) to (0,h) and wind the same way.
        /// </summary>
        public FilledRectangle(int width, int height) 
            : base(PrimitiveType.TriangleList, 
                   LayoutPosition2D.Description,
                   new ushort[] { 0, 1, 2, 2, 1, 3 }, 
                   new Vector2D[] { new Vector2D(0, 0), 
                                    new Vector2D(width, 0), 
                                    new Vector2D(0, height), 
                                    new Vector2D(width, height) })
        { }

        #endregion
    }
}
