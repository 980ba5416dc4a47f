/*
 * LightGeomerty splits a ray budget over the sides of a rectangle, and RayCast turns it into a
 * triangle strip with one column per ray. Ray p is a vertex pair at x = p, with the even vertex at
 * y = RayLength and the odd one at y = 0. The odd texture coordinates walk the unit square's
 * border from (0,0) through (1,0), (1,1) and (0,1) back to (0,0). SetCastCenter gives every even
 * vertex one shared centre, so each column interpolates from a border point to that centre.
 */
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics.Primitives
{
    public class LightGeomerty
    {
        #region Properties

        public readonly Size LightMapSize;
        public readonly int HorizontalRaysCount;
        public readonly int VerticalRaysCount;
        public readonly int TotalRaysCount;
        public readonly int RayLength;
        #endregion

        #region Constructors
        /// <summary>
        /// Four rays go to the corners and the remainder is halved. HorizontalRaysCount is the
        /// larger dimension's share of Width + Height, and VerticalRaysCount is the rest. Example:
        /// occlusion 300x100 with 84 rays gives halfRays 40, horizontal 300*40/400 = 30 and
        /// vertical 10, so 4 + 2*30 + 2*10 = 84.
        /// </summary>
        public LightGeomerty(Size occlusionMapSize, Size lightMapSize, int raysCount, int rayDepth)
        {
            LightMapSize = lightMapSize;

            TotalRaysCount = raysCount;
            var halfRays = (TotalRaysCount - 4) / 2;
            HorizontalRaysCount = (occlusionMapSize.Width > occlusionMapSize.Height ? occlusionMapSize.Width : occlusionMapSize.Height)
                                  * halfRays / (occlusionMapSize.Width + occlusionMapSize.Height);
            VerticalRaysCount = halfRays - HorizontalRaysCount;
            RayLength = rayDepth;
        }
        #endregion
    }

    public class RayCast : AbstractPrimitive<VertexPosition2DTexture>
    {
        #region Constructors

        /// <summary>
        /// TotalRaysCount + 1 pairs: the last pair repeats corner (0,0) so the strip closes.
        /// </summary>
        public RayCast(LightGeomerty lightGeomerty)
            : base(PrimitiveType.TriangleStrip, 
                LayoutPosition2DTexture.Description,
                new ushort[(lightGeomerty.TotalRaysCount + 1) * 2],
                new VertexPosition2DTexture[(lightGeomerty.TotalRaysCount + 1) * 2])
        {
            // indices
            for (ushort i = 0; i < Indices.Length; i++)
            {
                Indices[i] = i;
            }

            //y
            for (int i = 0, y = 0; i < Vertices.Length; i += 2, y++)
            {
                Vertices[i].Position = new Vector2D(y, lightGeomerty.RayLength);
                Vertices[i + 1].Position = new Vector2D(y, 0);
            }

            // positions
            float step = 1.0f / (lightGeomerty.HorizontalRaysCount + 1);
            // Odd indices only: axis0 walks the top edge forward from pair 1 and axis3 walks the
            // bottom edge backward from pair 2 + 2H + V, so x along the bottom falls as the pair
            // index rises.
            var axis0 = 3; // xy
            var axis3 = (2 + lightGeomerty.HorizontalRaysCount * 2 + lightGeomerty.VerticalRaysCount) * 2 + 1; // xy

            for (int i = 1; i <= lightGeomerty.HorizontalRaysCount; i++)
            {
                Vertices[axis0].TextureCoordinates = new Vector2D(i * step, 0);
                Vertices[axis3].TextureCoordinates = new Vector2D(i * step, 1);
                axis0 += 2;
                axis3 -= 2;
            }

            step = 1.0f / (lightGeomerty.VerticalRaysCount + 1);
            axis0 = (2 + lightGeomerty.HorizontalRaysCount) * 2 + 1; // xy
            axis3 = (lightGeomerty.TotalRaysCount - 1) * 2 + 1; // xy

            for (int i = 1; i <= lightGeomerty.VerticalRaysCount; i++)
            {
                Vertices[axis0].TextureCoordinates = new Vector2D(1, i * step);
                Vertices[axis3].TextureCoordinates = new Vector2D(0, i * step);
                axis0 += 2;
                axis3 -= 2;
            }

            // Corners fill the pairs the edge loops skip. With H = V = 1 (8 rays), pairs 0 to 8
            // get (0,0), (0.5,0), (1,0), (1,0.5), (1,1), (0.5,1), (0,1), (0,0.5), (0,0).
            Vertices[1].TextureCoordinates = new Vector2D(0, 0);
            Vertices[(1 + lightGeomerty.HorizontalRaysCount) * 2 + 1].TextureCoordinates = new Vector2D(1, 0);
            Vertices[(2 + lightGeomerty.HorizontalRaysCount + lightGeomerty.VerticalRaysCount) * 2 + 1].TextureCoordinates = new Vector2D(1, 1);
            Vertices[(3 + lightGeomerty.HorizontalRaysCount * 2 + lightGeomerty.VerticalRaysCount) * 2 + 1].TextureCoordinates = new Vector2D(0, 1);
            Vertices[(4 + lightGeomerty.HorizontalRaysCount * 2 + lightGeomerty.VerticalRaysCount * 2) * 2 + 1].TextureCoordinates = new Vector2D(0, 0);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Even vertices keep texture coordinate zero until this runs; center is in the same 0-1
        /// space, so (0.5, 0.5) is the middle.
        /// </summary>
        public void SetCastCenter(Vector2D center)
        {
            for (int i = 0; i < Vertices.Length; i += 2)
            {
                Vertices[i].TextureCoordinates = center;
            }
        }
        #endregion
    }
}
