/*
 * Fills a circle around the centre (radius, radius) as a triangle fan stored in a triangle list.
 */
using Evtero.Graphics.VertexLayout;
using Evtero.Utils;

namespace Evtero.Graphics.Primitives
{
    public class FilledCircle : AbstractPrimitive<Vector2D>
    {
        #region Constructors

        public FilledCircle(int radius, int segments)
            : base(PrimitiveType.TriangleList,
                   LayoutPosition2D.Description,
                   new ushort[(segments - 2)*3],
                   new Vector2D[segments])
        {
            // Every triangle shares vertex 0, so segments 5 gives (0,1,2), (0,2,3) and (0,3,4).
            // Exactly 2 segments gives no triangles, and below 2 the negative array size throws
            // OverflowException.
            int j = 0;
            for (int i = 0; i < segments - 2; i++) 
            {
                Indices[j++] = 0;
                Indices[j++] = (ushort)(i+1);
                Indices[j++] = (ushort)(i+2);
            }

            float angleStep = (2 * 3.1415927f) / segments;
            float angle = 0;
            for (int i = 0; i < segments; i++)
            {
                Vertices[i].X = (-MathHelper.Sin(angle) + 1)*radius;
                Vertices[i].Y = (MathHelper.Cos(angle) + 1)*radius;
                angle += angleStep;
            }
        }

        #endregion
    }
}
