/*
 * Reads a TrueType resource by passing the content stream to the font provider from the media
 * providers, and returns its result unchanged.
 */
using Evtero.Media;
using Evtero.TtfFont;

namespace Evtero.Content
{
    public class TtfResourceReader : IContentTypeReader<TtfResource>
    {
        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public TtfResource ReadType(TypeReaderContext context, object instance)
        {
            var mediaProviders = context.Support.MediaProviders;
            var ttfProvider = mediaProviders.GetProvider<IFontProvider>();

            return ttfProvider.GetTtfResource(context.Stream);
        }
    }
}
