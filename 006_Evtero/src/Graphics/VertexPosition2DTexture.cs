using System.Runtime.InteropServices;

namespace Evtero.Graphics
{
    /// <summary>
    /// Vertex of <see cref="VertexLayout.LayoutPosition2DTexture"/>.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VertexPosition2DTexture
    {
        public Vector2D Position;
        public Vector2D TextureCoordinates;
    }
}
