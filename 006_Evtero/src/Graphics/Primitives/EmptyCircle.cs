/*
 * Builds a circle outline as a line list of segments points around the centre (radius, radius).
 */
using Evtero.Graphics.VertexLayout;
using Evtero.Utils;

namespace Evtero.Graphics.Primitives
{
    public class EmptyCircle : AbstractPrimitive<Vector2D>
    {
        #region Constructors

        public EmptyCircle(int radius, int segments)
            : base(PrimitiveType.LineList,
                   LayoutPosition2D.Description,
                   new ushort[segments * 2],
                   new Vector2D[segments])
        {
            // Pairs (i, i + 1) for all but the last point; the closing pair is (segments - 1, 0),
            // whose 0 is the array's default. For example, segments 4 gives 0,1 1,2 2,3 3,0.
            int j = 0;
            int i = 0;
            for (; i < segments - 1; i++)
            {
                Indices[j++] = (ushort)i;
                Indices[j++] = (ushort)(i + 1);
            }
            Indices[j] = (ushort)i;


            float angleStep = (2 * 3.1415927f) / segments;
            float angle = 0;
            for (int k = 0; k < segments;k++ )
            {
                // Starts at the top and steps by angle: radius 10 with 4 segments gives (10,20),
                // (0,10), (10,0), (20,10), up to float rounding.
                Vertices[k].X = (-MathHelper.Sin(angle) + 1) * radius;
                Vertices[k].Y = (MathHelper.Cos(angle) + 1) * radius;
                angle += angleStep;
            }
        }

        #endregion
    }
}
