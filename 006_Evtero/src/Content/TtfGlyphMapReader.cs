/*
 * Builds a TrueType glyph map. It loads the glyph map source under the same resource name, asks
 * the source for a map on the loading thread, and turns off caching for this resource.
 */
using Evtero.Text;

namespace Evtero.Content
{
    public class TtfGlyphMapReader : IContentTypeReader<TtfGlyphMap>
    {
        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public TtfGlyphMap ReadType(TypeReaderContext context, object instance)
        {
            // Alpha is premultiplied unless a TtfResourceInfo says otherwise.
            var premultAlpha = true;
            var environment = context.Support.Platform.LoadingThreadEnvironment;
            var ttfContext = context.ResourceInfo as TtfResourceInfo;
            if (ttfContext != null)
            {
                premultAlpha = ttfContext.PremultAlpha;
            }

            var source = context.Support.ContentManager.Load<TtfGlyphMapSource>(context.ResourceInfo.Name);
            TtfGlyphMap glyphMap = null;
            environment.Marshal(() =>
            {
                // A source that failed to load yields a null map.
                glyphMap = source != null ? source.GetGlyphMap(premultAlpha) : null;
            });

            context.ResourceInfo.DisableCaching();
            
            return glyphMap;
        }
    }
}
