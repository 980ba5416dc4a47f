/*
 * The skinned-mesh version of the textured mesh reader. BuildType loads the texture named in the
 * resource through the given content manager and joins it with the resource's skinned mesh, or
 * returns null when there is no resource.
 */
using System;
using Evtero.Graphics;
using Evtero.Resource.SkinnedMesh;

namespace Evtero.Content
{
    public class TexturedSkinnedMeshReader : IContentTypeReader<TexturedSkinnedMesh>
    {
        #region Implementation of IContentTypeReader

        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public TexturedSkinnedMesh ReadType(TypeReaderContext context, object instance)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// The texture name is used as stored, with no directory adjustment.
        /// </summary>
        public static TexturedSkinnedMesh BuildType(TexturedSkinnedMeshResource resource, IContentManager manager)
        {
            if (resource != null)
            {
                Texture2D texture = manager.Load<Texture2D>(resource.TextureName);
                return new TexturedSkinnedMesh(resource.SkinnedMesh, texture);
            }
            return null;
        }
    }
}
