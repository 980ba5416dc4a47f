/*
 * A position tied to a BoneIndex with a float Weight; RenderSkinnedMesh holds arrays of these.
 */
namespace Evtero.Graphics
{
    public struct BoneVertex
    {
        public Vector2D Position;
        public int BoneIndex;
        public float Weight;
    }
}
