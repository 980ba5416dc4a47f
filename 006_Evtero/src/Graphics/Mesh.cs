/*
 * Plain mesh data (primitive type, indices, vertices, and per-frame position and UV arrays), plus
 * a disposable pairing of a mesh with a texture that holds a reference on the texture while it
 * lives.
 */
namespace Evtero.Graphics
{
    using Evtero.Utils;

    using OpenTK;

    public class Mesh
    {
        public readonly PrimitiveType PrimitiveType;
        public readonly int[] Indices;
        public readonly MeshVertex[] Vertices;
        public readonly Vector2D[][] PositionFrames;
        public readonly Vector2D[][] UvFrames;

        public Mesh(PrimitiveType primitiveType, int[] indices, MeshVertex[] vertices, Vector2D[][] posFrames, Vector2D[][] uvFrames)
        {
            PrimitiveType = primitiveType;
            Indices = indices;
            Vertices = vertices;
            PositionFrames = posFrames;
            UvFrames = uvFrames;
        }
    }

    public class TexturedMesh : DisposableResource
    {
        public readonly Mesh Mesh;
        public readonly Texture2D Texture;

        /// <summary>
        /// Texture must be non-null; a reference is added here and released in Dispose, only when
        /// disposing is true.
        /// </summary>
        public TexturedMesh(Mesh mesh, Texture2D texture)
        {
            Mesh = mesh;
            Texture = texture;
            Texture.AddReference();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Texture.Release();
            }

            base.Dispose(disposing);
        }
    }
}
