using System.Runtime.InteropServices;

namespace Evtero.Graphics
{
    /// <summary>
    /// Vertex of <see cref="VertexLayout.LayoutPosition2DColorTexture"/>.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VertexPosition2DColorTexture
    {
        public Vector2D Position;
        public Vector2D TextureCoordinates;
        public Color Color;
    }
}
