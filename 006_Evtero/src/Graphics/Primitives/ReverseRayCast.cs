/*
 * Triangle strip in light-map pixels that runs from a shared centre out to points along the light
 * map's border. u rises from 0 to 1 across the rays, while v is 0 on every vertex. Border points
 * follow RayCast's pair order but use LightMapSize in place of the unit square, and SetCastCenter
 * moves every even vertex to the centre.
 */
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics.Primitives
{
    public class ReverseRayCast : AbstractPrimitive<VertexPosition2DTexture>
    {
        #region Fields

        /// <summary>
        /// Kept so SetCastCenter can scale a 0-1 centre to pixels.
        /// </summary>
        private readonly Size _lightMapSize;

        #endregion

        #region Constructors

        public ReverseRayCast(LightGeomerty lightGeomerty)
            : base(PrimitiveType.TriangleStrip, 
                LayoutPosition2DTexture.Description,
                new ushort[(lightGeomerty.TotalRaysCount + 1) * 2],
                new VertexPosition2DTexture[(lightGeomerty.TotalRaysCount + 1) * 2])
        {
            _lightMapSize = lightGeomerty.LightMapSize;

            // indices
            for (ushort i = 0; i < Indices.Length; i++)
            {
                Indices[i] = i;
            }

            // u
            var uStep = 1.0f / lightGeomerty.TotalRaysCount;
            // Both vertices of pair k get u = k / TotalRaysCount, so the closing pair reaches u =
            // 1.
            for (int i = 0, u = 0; i < Vertices.Length; i += 2, u++)
            {
                Vertices[i].TextureCoordinates = new Vector2D(u * uStep, 0);
                Vertices[i + 1].TextureCoordinates = new Vector2D(u * uStep, 0);
            }

            // positions
            float step = (float)lightGeomerty.LightMapSize.Width / (lightGeomerty.HorizontalRaysCount + 1);
            var axis0 = 3; // xy
            var axis3 = (2 + lightGeomerty.HorizontalRaysCount * 2 + lightGeomerty.VerticalRaysCount) * 2 + 1; // xy

            for (int i = 1; i <= lightGeomerty.HorizontalRaysCount; i++)
            {
                Vertices[axis0].Position = new Vector2D(i * step, 0);
                Vertices[axis3].Position = new Vector2D(i * step, lightGeomerty.LightMapSize.Height);
                axis0 += 2;
                axis3 -= 2;
            }

            step = (float)lightGeomerty.LightMapSize.Height / (lightGeomerty.VerticalRaysCount + 1);
            axis0 = (2 + lightGeomerty.HorizontalRaysCount) * 2 + 1; // xy
            axis3 = (lightGeomerty.TotalRaysCount - 1) * 2 + 1; // xy

            for (int i = 1; i <= lightGeomerty.VerticalRaysCount; i++)
            {
                Vertices[axis0].Position = new Vector2D(lightGeomerty.LightMapSize.Width, i * step);
                Vertices[axis3].Position = new Vector2D(0, i * step);
                axis0 += 2;
                axis3 -= 2;
            }

            // Corner pairs, as in RayCast: with a 64x64 map and H = V = 1, pairs 0 to 8 lie at
            // (0,0), (32,0), (64,0), (64,32), (64,64), (32,64), (0,64), (0,32), (0,0).
            Vertices[1].Position = new Vector2D(0, 0);
            Vertices[(1 + lightGeomerty.HorizontalRaysCount) * 2 + 1].Position = new Vector2D(lightGeomerty.LightMapSize.Width, 0);
            Vertices[(2 + lightGeomerty.HorizontalRaysCount + lightGeomerty.VerticalRaysCount) * 2 + 1].Position = new Vector2D(lightGeomerty.LightMapSize.Width, lightGeomerty.LightMapSize.Height);
            Vertices[(3 + lightGeomerty.HorizontalRaysCount * 2 + lightGeomerty.VerticalRaysCount) * 2 + 1].Position = new Vector2D(0, lightGeomerty.LightMapSize.Height);
            Vertices[(4 + lightGeomerty.HorizontalRaysCount * 2 + lightGeomerty.VerticalRaysCount * 2) * 2 + 1].Position = new Vector2D(0, 0);
        }

        #endregion

        #region Methods

        public void SetCastCenter(Vector2D center)
        {
            // Converts the 0-1 centre to pixels, so (0.5, 0.5) on a 64x64 map gives (32, 32), and
            // moves every even vertex there.
            Vector2D pos = new Vector2D(_lightMapSize.Width * center.X, _lightMapSize.Height * center.Y);
            for (int i = 0; i < Vertices.Length; i += 2)
            {
                Vertices[i].Position = pos;
            }
        }
        #endregion
    }
}
