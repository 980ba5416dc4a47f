/*
 * Creates a glyph map source by loading the TtfResource with the same name through the content
 * manager and pairing it with the platform. If that load returns null, so does this reader.
 */
using Evtero.Platform;
using Evtero.Text;
using Evtero.TtfFont;

namespace Evtero.Content
{
    public class TtfGlyphMapSourceReader : IContentTypeReader<TtfGlyphMapSource>
    {
        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public TtfGlyphMapSource ReadType(TypeReaderContext context, object instance)
        {
            var ttfResource = context.Support.ContentManager.Load<TtfResource>(context.ResourceInfo.Name);

            if (ttfResource != null)
            {
                var ttfMap = new TtfGlyphMapSource(ttfResource, context.Support.Platform);

                return ttfMap;
            }

            return null;
        }
    }
}
