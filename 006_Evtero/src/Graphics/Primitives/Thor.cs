/*
 * Builds a flat ring as a triangle list from segments vertex pairs. Each pair holds an outer point
 * at radius and an inner point at radius - width, and each segment is filled by two triangles.
 */
using Evtero.Graphics.VertexLayout;
using Evtero.Utils;

namespace Evtero.Graphics.Primitives
{
    public class Thor : AbstractPrimitive<Vector2D>
    {
        #region Constructors

        public Thor(int radius, int width, int segments)
            : base(PrimitiveType.TriangleList, LayoutPosition2D.Description,
            new ushort[segments*6],
            new Vector2D[segments*2])
        {
            // Segment i joins pairs i and i + 1 with (2i, 2i+1, 2i+2) and (2i+1, 2i+2, 2i+3), and
            // the last segment wraps to pair 0. For example, 3 segments end with (4,5,0) and
            // (5,0,1).
            int j = 0;
            int i = 0;
            for (; i < segments - 1; i++)
            {
                Indices[j++] = (ushort) (i*2);
                Indices[j++] = (ushort) (i*2 + 1);
                Indices[j++] = (ushort) (i*2 + 2);
                Indices[j++] = (ushort) (i*2 + 1);
                Indices[j++] = (ushort) (i*2 + 2);
                Indices[j++] = (ushort) (i*2 + 3);
            }
            Indices[j++] = (ushort)(i * 2);
            Indices[j++] = (ushort)(i * 2 + 1);
            Indices[j++] = 0;
            Indices[j++] = (ushort)(i * 2 + 1);
            Indices[j++] = 0;
            Indices[j] = 1;
            
            float angleStep = (2 * 3.1415927f)/segments;
            float angle = 0;

            // Both circles share the centre (-radius, radius), and x is negated, so the ring
            // lies at negative x.
            float rIn = radius - width;
            var index = 0;
            for (i = 0; i < segments; i++)
            {
                // Example: radius 10, width 4 and angle 0 give the outer point (-10, 20) and the
                // inner point (-10, 16).
                float px = MathHelper.Sin(angle) + 1;
                float py = MathHelper.Cos(angle) + 1;
                Vertices[index].X = -px*radius;
                Vertices[index++].Y = py*radius;
                Vertices[index].X = -(px - 1)*rIn - radius;
                Vertices[index++].Y = (py - 1)*rIn + radius;
                angle += angleStep;
            }
        }
        #endregion
    }
}
