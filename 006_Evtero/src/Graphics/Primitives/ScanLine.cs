/*
 * Builds one quad per texture row, all with the same positions, 0 to Width across and 0 to 1 down.
 * The quads therefore differ only in which horizontal band of the texture they sample.
 */
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics.Primitives
{
    public class ScanLine : AbstractPrimitive<VertexPosition2DTexture>
    {
        #region Constructors

        public ScanLine(Size size)
            : base(PrimitiveType.TriangleList,
                LayoutPosition2DTexture.Description,
                new ushort[size.Height * 6],
                new VertexPosition2DTexture[size.Height * 4])
        {
            // indices
            for (ushort i = 0, j = 0; i < Indices.Length; i += 6, j += 4)
            {
                Indices[i] = j;
                Indices[i + 1] = (ushort)(j + 1);
                Indices[i + 2] = (ushort)(j + 2);
                Indices[i + 3] = (ushort)(j + 2);
                Indices[i + 4] = (ushort)(j + 1);
                Indices[i + 5] = (ushort)(j + 3);
            }

            // vertices
            float stepY = 1.0f / size.Height;
            for (int i = 0; i < Vertices.Length; i += 4)
            {
                int j = i / 4;
                Vertices[i].Position = new Vector2D(0, 1);
                Vertices[i].TextureCoordinates = new Vector2D(0, (j + 1) * stepY);
                Vertices[i + 1].Position = new Vector2D(0, 0);
                Vertices[i + 1].TextureCoordinates = new Vector2D(0, j * stepY);
                Vertices[i + 2].Position = new Vector2D(size.Width, 1);
                Vertices[i + 2].TextureCoordinates = new Vector2D(1, (j + 1) * stepY);
                Vertices[i + 3].Position = new Vector2D(size.Width, 0);
                Vertices[i + 3].TextureCoordinates = new Vector2D(1, j * stepY);
            }
        }

        #endregion
    }
}
