/*
 * Turns a list of points into a thick textured line. Update builds one four-vertex quad for each
 * pair of consecutive points, offset half the width to each side. It then moves the end corners of
 * neighbouring quads to where their long edges cross, so the quads meet at shared corners. Update
 * runs at construction and on each Data assignment, and each run writes a new Vertices array with
 * four vertices per segment, each quad coloured by its starting point.
 */
using System;
using System.Collections.Generic;
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics.Primitives
{
    struct PolylineItem 
    {
        public VertexPosition2DColorTexture Vertex0;
        public VertexPosition2DColorTexture Vertex1; 
        public VertexPosition2DColorTexture Vertex2; 
        public VertexPosition2DColorTexture Vertex3; 

        public PolylineItem(PolylineDataItem fromItem, PolylineDataItem toItem, 
        Vector2D uv1, Vector2D uv2, float width) 
        {
            var angle = fromItem.AngleTo(toItem);
            var r = Matrix2D.CreateRotation(angle); 
            var halfWidth = width / 2;

            Vertex0.Color = Vertex1.Color =
            Vertex2.Color = Vertex3.Color = fromItem.Color;
            // U runs from uv1.X at the start point to uv2.X at the end point, and V runs from
            // uv1.Y on the minus-offset side to uv2.Y on the plus side.
            Vertex0.TextureCoordinates = uv1;
            Vertex2.TextureCoordinates = uv2;
            Vertex1.TextureCoordinates.X = uv1.X;
            Vertex1.TextureCoordinates.Y = uv2.Y;
            Vertex3.TextureCoordinates.X = uv2.X;
            Vertex3.TextureCoordinates.Y = uv1.Y;

            // The half-width offset is turned by the segment angle. If the rotation leaves it at
            // (0, 1), width 2 and points (0,0) to (10,0) give Vertex0 (0,-1), Vertex1 (0,1),
            // Vertex2 (10,1) and Vertex3 (10,-1).
            var t = new Vector2D(0, halfWidth);
            Matrix2D.Multiply(ref r, ref t, out t);
            Vertex0.Position.X = fromItem.Point.X - t.X;
            Vertex0.Position.Y = fromItem.Point.Y - t.Y;
            Vertex1.Position.X = fromItem.Point.X + t.X;
            Vertex1.Position.Y = fromItem.Point.Y + t.Y;
            Vertex2.Position.X = toItem.Point.X + t.X;
            Vertex2.Position.Y = toItem.Point.Y + t.Y;
            Vertex3.Position.X = toItem.Point.X - t.X;
            Vertex3.Position.Y = toItem.Point.Y - t.Y;
        }
    }

    public class Polyline
    {
        #region Fields

        private readonly bool _isClosed;
        /// <summary>
        /// Replaced, not refilled, by each Update, so an array taken from Vertices earlier keeps
        /// the old geometry.
        /// </summary>
        private VertexPosition2DColorTexture[] _vertices;

        public readonly float Width;
        public readonly Vector2D Uv1, Uv2;

        #endregion
        #region Constructors

        public Polyline(float lineWidth, bool isClosed = false, params PolylineDataItem[] dataItems)
            : this(dataItems, lineWidth, isClosed) { }

        public Polyline(IReadOnlyList<PolylineDataItem> data, float lineWidth, bool isClosed = false) :
            this(data, Vector2D.Zero, Vector2D.One, lineWidth, isClosed) { }

        public Polyline(IReadOnlyList<PolylineDataItem> data, 
        Vector2D uv1, Vector2D uv2, float lineWidth, bool isClosed) 
        {
            Uv1     = uv1;
            Uv2     = uv2;
            Width   = lineWidth;
            _isClosed = isClosed;

            Update(data);
        }

        #endregion
        #region Properties

        public VertexPosition2DColorTexture[] Vertices { get { return _vertices; } }

        /// <summary>
        /// Write-only: assigning rebuilds the vertices with the Width, Uv1, Uv2 and closed flag set
        /// at construction.
        /// </summary>
        public IReadOnlyList<PolylineDataItem> Data { set { Update(value); } }

        #endregion
        #region Private

        
        /// <summary>
        /// Needs at least two points. One point gives an empty vertex array when open and an
        /// IndexOutOfRangeException when closed, and no points give a negative array size.
        /// </summary>
        private void Update(IReadOnlyList<PolylineDataItem> data) 
        {
            // calculate points

            var count = data.Count - 1;
            var points = new PolylineItem[count];

            for (int i = 0; i < count; i++) 
                points[i] = new PolylineItem(data[i], data[i + 1], Uv1, Uv2, Width);

            // correct points

            for (int i = 0; i < count - 1; i++)
                Correct(ref points[i], ref points[i + 1]);

            // Only the join between the last and first quads is corrected; no quad is built from
            // the last point back to the first.
            if (_isClosed) 
                Correct(ref points[count - 1], ref points[0]);

            // create vertices

            _vertices = new VertexPosition2DColorTexture[count * 4];

            for (int i = 0; i < count; i++) 
            {
                _vertices[i * 4]     = points[i].Vertex0;
                _vertices[i * 4 + 1] = points[i].Vertex1;
                _vertices[i * 4 + 2] = points[i].Vertex2;
                _vertices[i * 4 + 3] = points[i].Vertex3;
            }
        }

        /// <summary>
        /// Changes both quads in place through ref. It intersects the Vertex1-Vertex2 edges first,
        /// then the Vertex0-Vertex3 edges, and puts each crossing into the shared corner of both
        /// quads. The second side is tried only when the first edge lines cross, and parallel lines
        /// leave the quads unchanged.
        /// </summary>
        private static void Correct(ref PolylineItem first, ref PolylineItem second) 
        {
            // Calculate intersection points

            var intersec = new Vector2D(); 

            // left

            if (Intersection(first.Vertex1.Position, first.Vertex2.Position, 
                             second.Vertex1.Position, second.Vertex2.Position, out intersec))
            {
                first.Vertex2.Position = second.Vertex1.Position = intersec;

                // right

                if (Intersection(first.Vertex0.Position, first.Vertex3.Position,
                                 second.Vertex0.Position, second.Vertex3.Position, out intersec)) 
                {
                    first.Vertex3.Position = second.Vertex0.Position = intersec;
                }
            }
        }

        /// <summary>
        /// Calculate intersection point.
        /// </summary>
        private static bool Intersection(Vector2D startA, Vector2D endA, 
                                         Vector2D startB, Vector2D endB, out Vector2D intersec) 
        {
            intersec = new Vector2D();

            // Lines are treated as unbounded, so the crossing may lie past either segment, and a
            // |d| of at most 0.00001 counts as parallel. Example: A (0,0)-(2,2) and B (0,2)-(2,0)
            // give d = -8, px = -8 and py = -8, so the crossing is (1, 1).
            var d = (startA.X - endA.X) * (startB.Y - endB.Y) -
                    (startA.Y - endA.Y) * (startB.X - endB.X);

            if (Math.Abs(d) > 0.00001f) 
            {
                var px = (startA.X * endA.Y - startA.Y * endA.X) * (startB.X - endB.X) -
                         (startA.X - endA.X) * (startB.X * endB.Y - startB.Y * endB.X);

                var py = (startA.X * endA.Y - startA.Y * endA.X) * (startB.Y - endB.Y) -
                         (startA.Y - endA.Y) * (startB.X * endB.Y - startB.Y * endB.X);

                intersec.X = px / d;
                intersec.Y = py / d;

                return true;
            }
            else 
            {
                return false;
            }
        }
        #endregion
    }
}
