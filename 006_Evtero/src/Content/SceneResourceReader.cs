/*
 * Parses the content stream into the V2 SceneResource record by handing it to the resource
 * provider from the context's media providers; SceneObjectReader loads this type by name before
 * building objects from it.
 */
using System.IO;
using Evtero.Media;
using Evtero.Resource.Scene.V2;

namespace Evtero.Content
{
    public class SceneResourceReader : IContentTypeReader<SceneResource>
    {
        #region Implementation of IContentTypeReader

        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public SceneResource ReadType(TypeReaderContext context, object instance)
        {
            MediaProviders providers = context.Support.MediaProviders;
            IResourceProvider provider = providers.GetProvider<IResourceProvider>();
            return provider.GetSceneResource(context.Stream);
        }

        #endregion
    }
}
