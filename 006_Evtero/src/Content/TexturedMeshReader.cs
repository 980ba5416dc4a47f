/*
 * Pairs a mesh with its texture. The static BuildType loads the texture named in a
 * TexturedMeshResource through the given content manager and wraps both in a TexturedMesh,
 * returning null for a null resource.
 */
using System;
using Evtero.Graphics;
using Evtero.Resource.Mesh;

namespace Evtero.Content
{
    public class TexturedMeshReader : IContentTypeReader<TexturedMesh>
    {
        #region Implementation of IContentTypeReader

        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public TexturedMesh ReadType(TypeReaderContext context, object instance)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// The texture name is used as stored, with no directory adjustment; the package content
        /// manager passes the manager from its reader support.
        /// </summary>
        public static TexturedMesh BuildType(TexturedMeshResource resource, IContentManager manager)
        {
            if (resource != null)
            {
                Texture2D texture = manager.Load<Texture2D>(resource.TextureName);
                return new TexturedMesh(resource.Mesh, texture);
            }
            return null;
        }
    }
}
