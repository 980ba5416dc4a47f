/*
 * A position and a Uv, both Vector2D.
 */
namespace Evtero.Graphics
{
    public struct MeshVertex
    {
        public Vector2D Position;
        public Vector2D Uv;
    }
}
