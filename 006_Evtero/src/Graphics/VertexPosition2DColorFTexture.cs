using System.Runtime.InteropServices;

namespace Evtero.Graphics
{
    /// <summary>
    /// Vertex of <see cref="VertexLayout.LayoutPosition2DColorFTexture"/>.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VertexPosition2DColorFTexture
    {
        public Vector2D Position;
        public Vector2D TextureCoordinates;
        public ColorF Color;
    }
}
