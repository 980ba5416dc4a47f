/*
 * Mesh batching contract: Begin, batch setup sized by primitive type, texture, index count and
 * vertex count, and calls that add raw ushort-indexed arrays, int-indexed RenderMesh values, or
 * skinned meshes posed by TransformModel bones, each with a color.
 */
namespace Evtero.Graphics.Batching
{
    using Models;

    public interface IMeshBatch
    {
        RenderSupport RenderSupport { get; }

        void Begin();

        void BeginBatch(PrimitiveType primitiveType, Texture2D texture, int indicesCount, int verticesCount);
        void PrepareNextBatch(PrimitiveType primitiveType, Texture2D texture, int indicesCount, int verticesCount);

        void AddMesh(ushort[] indexArray, Vector2D[] vertexArray, Vector2D dest, Vector2D origin, Matrix2D transform, Color color);
        void AddMesh(RenderMesh mesh, Vector2D position, Vector2D origin, Matrix2D transform, Color color);

        void AddSkinnedMesh(RenderSkinnedMesh mesh, TransformModel[] boneModels, Color color);
    }
}
