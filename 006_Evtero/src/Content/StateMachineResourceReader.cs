/*
 * Reads a state machine resource by passing the content stream to the resource provider from the
 * media providers. Whatever the provider returns, including null, is the result.
 */
using Evtero.Media;
using Evtero.Resource.Scene.V2;

namespace Evtero.Content
{
    public class StateMachineResourceReader : IContentTypeReader<StateMachineResource>
    {
        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public StateMachineResource ReadType(TypeReaderContext context, object instance)
        {
            var mediaProviders = context.Support.MediaProviders;
            var resourceProvider = mediaProviders.GetProvider<IResourceProvider>();

            return resourceProvider.GetStateMachineResource(context.Stream);
        }
    }
}
