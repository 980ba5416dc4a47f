/*
 * RenderMesh's fields plus BoneVertex and SkinnedVertex arrays; IMeshBatch.AddSkinnedMesh takes
 * one together with TransformModel bones.
 */
namespace Evtero.Graphics
{
    public struct RenderSkinnedMesh
    {
        public PrimitiveType PrimitiveType;
        public int[] Indices;
        public Vector2D[] Positions;
        public Vector2D[] TextureCoordinates;
        public BoneVertex[] BoneVertices;
        public SkinnedVertex[] SkinnedVertices;
    }
}
