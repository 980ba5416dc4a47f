/*
 * Parses the content stream into a PolylineSheet by handing it to the resource provider from the
 * context's media providers; ReadObject returns the same result untyped for callers that only know
 * the reader interface.
 */
using System.IO;
using Evtero.Graphics;
using Evtero.Media;

namespace Evtero.Content
{
    public class PolylineSheetReader : IContentTypeReader<PolylineSheet>
    {
        #region Implementation of IContentTypeReader

        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public PolylineSheet ReadType(TypeReaderContext context, object instance)
        {
            MediaProviders providers = context.Support.MediaProviders;
            IResourceProvider provider = providers.GetProvider<IResourceProvider>();
            return provider.GetPolylineSheet(context.Stream);
        }

        #endregion
    }
}
