/*
 * A mesh with int indices and separate arrays for positions and texture coordinates.
 */
namespace Evtero.Graphics
{
    public struct RenderMesh
    {
        public PrimitiveType PrimitiveType;
        public int[] Indices;
        public Vector2D[] Positions;
        public Vector2D[] TextureCoordinates;
    }
}
