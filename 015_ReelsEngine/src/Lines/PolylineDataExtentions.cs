/*
 * Produces a copy of one polyline in which the stretches lying inside a second polyline are made
 * transparent, by inserting extra points where the two cross. Exclude clones the first polyline
 * into a list and marks head and tail points that lie inside the second polyline's bounding box.
 * It then walks each segment, finds its crossings with the second polyline's edges, sorts them and
 * inserts points at them. A crossing counter decides whether each crossing enters or leaves the
 * hidden region, and a cache stops any point from being handled twice.
 */
using Evtero;
using Evtero.Graphics;
using Evtero.Graphics.Primitives;
using System.Collections.Generic;
using System.Linq;

namespace ReelsEngine.Lines
{
    public static class PolylineDataExtentions
    {
        public static List<PolylineDataItem> Clone(this PolylineData polyline)
        {
            return new List<PolylineDataItem>(polyline.Points);
        }
    }

    public class PolylineExcluder
    {
        private const float DeltaEpsilon = 1e-05f;

        private class PointerComparer : IComparer<Vector2D>
        {
            /// <summary>
            /// Orders by X when the X values differ by more than the epsilon, otherwise by Y. The
            /// difference is cast to int, so X values of 10.0 and 10.4 compare as equal.
            /// </summary>
            public int Compare(Vector2D one, Vector2D another)
            {
                if (System.Math.Abs(one.X - another.X) > DeltaEpsilon)
                {
                    return (int)(one.X - another.X);
                }

                return (int)(one.Y - another.Y);
            }
        }

        private class PointerQualityComparer : IEqualityComparer<Vector2D>
        {
            public bool Equals(Vector2D one, Vector2D another)
            {
                return one.Equals(another);
            }

            public int GetHashCode(Vector2D point)
            {
                return point.X.GetHashCode() ^ point.Y.GetHashCode();
            }
        }

        /// <summary>
        /// Maps each crossing point already found to whether its edge was vertical;
        /// ProcessIntersection reads this flag to pick the mirror axis.
        /// </summary>
        private readonly Dictionary<Vector2D, bool> _intersectionsCache;
        private readonly PointerComparer _comparer;

        private List<PolylineDataItem> _first;
        private PolylineData _second;

        private readonly Color _lineColor;
        /// <summary>
        /// After an increment, an odd count means the line is entering the hidden region and an
        /// even count means it is leaving. CheckHeadOverlap starts the count at 1 when the first
        /// point is already inside.
        /// </summary>
        private int _intersectCount;

        private PolylineExcluder(PolylineData firstLineData, PolylineData secondLineData)
        {
            _comparer = new PointerComparer();
            _intersectionsCache = new Dictionary<Vector2D, bool>(new PointerQualityComparer());
            _first = firstLineData.Clone();
            _second = secondLineData; 
            _intersectCount = 0;
            // Read before CheckHeadOverlap can make point 0 transparent, so the colored points
            // inserted at exits keep the original line color.
            _lineColor = firstLineData.Points[0].Color;
        }

        public static PolylineData Exclude(PolylineData firstLineData, PolylineData secondLineData)
        {
            var excluder = new PolylineExcluder(firstLineData, secondLineData);
            return excluder.ExcludeInternal();
        }

        private void CheckHeadOverlap()
        {
            RectangleF symbolBoubding = BoundingRect(_second);
            if (InBounding(_first[0].Point, symbolBoubding))
            {
                _first[0] = new PolylineDataItem { Point = _first[0].Point, Color = Color.Transparent };
                _intersectCount = 1;
            }
        }

        private void CheckTailOverlap()
        {
            RectangleF symbolBoubding = BoundingRect(_second);
            // Needs at least two points. Marking the second-to-last point transparent makes
            // GetIntersections skip the final segment.
            if (InBounding(_first[_first.Count - 1].Point, symbolBoubding))
            {
                var hide = _first[_first.Count - 2];
                _first[_first.Count - 2] = new PolylineDataItem { Point = hide.Point, Color = Color.Transparent };
            }
        }

        private List<Vector2D> GetIntersections(PolylineDataItem start, PolylineDataItem end)
        {
            int i = 0;
            var intersections = new List<Vector2D>();

            // Scans edges between consecutive points of the second polyline. A segment whose start
            // point is transparent gets no crossings, and a point already in the cache is not
            // reported again.
            for (; i < _second.Points.Length - 1; i++)
            {
                Vector2D intersect;
                if (!start.Color.Equals(Color.Transparent)
                   && Intersection(start.Point, end.Point, _second.Points[i].Point, _second.Points[i + 1].Point, out intersect)
                   && !_intersectionsCache.ContainsKey(intersect))
                {
                    intersections.Add(intersect);
                    _intersectionsCache.Add(intersect, System.Math.Abs(_second.Points[i].Point.X - _second.Points[i + 1].Point.X) < DeltaEpsilon);
                }
            }

            return intersections;
        }

        private PolylineData ExcludeInternal()
        {
            CheckHeadOverlap();
            CheckTailOverlap();

            // After processing, k points at the last inserted item, so the next pass starts there.
            // The cache stops the crossing at that point from being found again.
            for (int k = 0; k < _first.Count - 1; k++)
            {
                var intersections = GetIntersections(_first[k], _first[k + 1]);

                intersections.Sort(_comparer);

                foreach (var intersect in intersections)
                {
                    ProcessIntersection(intersect, ref k);
                }
            }

            return new PolylineData(_first.ToArray());
        }

        private void ProcessIntersection(Vector2D intersection, ref int firstDataIdx)
        {
            _intersectCount++;
            bool isVertical;

            // Leaving: the current point turns transparent, a mirrored transparent point follows
            // it, and a colored point at the crossing restarts the visible line.
            if (_intersectCount % 2 == 0)
            {
                var startData = _first[firstDataIdx];
                _first[firstDataIdx] = new PolylineDataItem
                                         {
                                             Point = startData.Point,
                                             Color = Color.Transparent
                                         };
                if (_intersectionsCache.TryGetValue(intersection, out isVertical))
                {
                    // The index is incremented before _first[firstDataIdx] is read, so the mirror
                    // is taken of the point that follows the current one.
                    AddTransparent(++firstDataIdx, intersection, _first[firstDataIdx].Point);
                }

                _first.Insert(++firstDataIdx, new PolylineDataItem(intersection, _lineColor));
            }
            else
            {
                // Entering: a transparent point at the crossing ends the visible stretch, and a
                // second transparent point at the same spot is inserted after it.
                _first.Insert(++firstDataIdx, new PolylineDataItem(intersection, Color.Transparent));

                if (_intersectionsCache.TryGetValue(intersection, out isVertical))
                {
                    AddTransparent(++firstDataIdx, intersection);
                }
            }
        }

        private void AddTransparent(int elementPos, Vector2D intersect, Vector2D point)
        {
            bool isVertical;
            _intersectionsCache.TryGetValue(intersect, out isVertical);
            // For example, a crossing at (100, 50) with the point (130, 60) gives (70, 60) on a
            // vertical edge, and (130, 40) on any other edge.
            if (isVertical)
            {
                AddTransparent(elementPos, new Vector2D(2 * intersect.X - point.X, point.Y));
            }
            else
            {
                AddTransparent(elementPos, new Vector2D(point.X, 2 * intersect.Y - point.Y));
            }
        }

        private void AddTransparent(int elementPos, Vector2D pos)
        {
            _first.Insert(elementPos, new PolylineDataItem(pos, Color.Transparent));
        }

        public static bool Intersection(Vector2D startA, Vector2D endA, Vector2D startB, Vector2D endB, out Vector2D intersec)
        {
            // Parallel segments make the denominator zero, and the resulting infinite or NaN
            // ratios fail the range test, so such segments return false.
            float denominator = (startA.X - endA.X) * (endB.Y - startB.Y) - (startA.Y - endA.Y) * (endB.X - startB.X);
            float uaNumerator = (startA.X - startB.X) * (endB.Y - startB.Y) - (startA.Y - startB.Y) * (endB.X - startB.X);
            float ubNumerator = (startA.X - endA.X) * (startA.Y - startB.Y) - (startA.Y - endA.Y) * (startA.X - startB.X);
            float ua = uaNumerator / denominator;
            float ub = ubNumerator / denominator;

            intersec = default(Vector2D);

            // Validate line intersection
            if (ua >= 0 && ua <= 1 && ub >= 0 && ub <= 1)
            {
                // Example: A from (0,0) to (10,0) and B from (5,-5) to (5,5) give a denominator of
                // -100 and both ua and ub equal to 0.5, so the result is (5,0).
                intersec.X = startA.X + (ua * (endA.X - startA.X));
                intersec.Y = startA.Y + (ua * (endA.Y - startA.Y));
                return true;
            }

            return false;
        }

        public static RectangleF BoundingRect(PolylineData lineData)
        {
            float minX, minY;
            // Starts from the first point, so an empty polyline throws; the loop then widens the
            // box to take in every point.
            float maxX = minX = lineData.Points[0].Point.X;
            float maxY = minY = lineData.Points[0].Point.Y;

            int dataLenght = lineData.Points.Length;
            for (int i = 0; i < dataLenght; i++)
            {
                if (lineData.Points[i].Point.X > maxX)
                {
                    maxX = lineData.Points[i].Point.X;
                }

                if (lineData.Points[i].Point.X < minX)
                {
                    minX = lineData.Points[i].Point.X;
                }

                if (lineData.Points[i].Point.Y > maxY)
                {
                    maxY = lineData.Points[i].Point.Y;
                }

                if (lineData.Points[i].Point.Y < minY)
                {
                    minY = lineData.Points[i].Point.Y;
                }
            }

            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        public static bool InBounding(Vector2D point, RectangleF bounding)
        {
            // The comparisons are strict, so a point lying on the box edge counts as outside.
            return point.X > bounding.X && point.X < bounding.X + bounding.Width
                   && point.Y > bounding.Y && point.Y < bounding.Y + bounding.Height;
        }
    }
}
