/*
 * Turns the context stream into an ActionsResource by finding the resource provider among the
 * context's media providers and handing the parsing to it; ReadObject returns the same result
 * untyped.
 */
using System.IO;
using Evtero.Media;
using Evtero.Resource.Scene.V2;
using Evtero.Resource.Scene.V3;

namespace Evtero.Content
{
    public class ActionsResourceReader : IContentTypeReader<ActionsResource>
    {
        #region Implementation of IContentTypeReader

        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public ActionsResource ReadType(TypeReaderContext context, object instance)
        {
            MediaProviders providers = context.Support.MediaProviders;
            IResourceProvider provider = providers.GetProvider<IResourceProvider>();
            return provider.GetActionsResource(context.Stream);
        }

        #endregion
    }
}
