/*
 * Pairs a texture name with a Graphics.Mesh; both fields are readonly and set once by the
 * constructor.
 */
using Evtero.Graphics;

namespace Evtero.Resource.Mesh
{
    public class TexturedMeshResource
    {
        public readonly string TextureName;
        public readonly Graphics.Mesh Mesh;

        public TexturedMeshResource(string textureName, Graphics.Mesh mesh)
        {
            TextureName = textureName;
            Mesh = mesh;
        }
    }
}
