/*
 * Reads a glyph map whose concrete kind is not known in advance, by asking the reader manager for
 * the bitmap glyph map reader first and falling back to the TTF glyph map reader.
 */
using System.IO;
using Evtero.Text;

namespace Evtero.Content
{
    public class AbstractGlyphMapReader : IContentTypeReader<AbstractGlyphMap>
    {
        #region Implementation of IContentTypeReader

        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public AbstractGlyphMap ReadType(TypeReaderContext context, object instance)
        {
            IContentTypeReaderManager manager = context.Support.TypeReaderManager;
            AbstractGlyphMap glyphMap = manager.GetReader<BitmapGlyphMap>().ReadType(context, instance);
            if (glyphMap == null)
            {
                // The bitmap attempt may have moved the stream position, so the stream is rewound
                // to the start before the TTF reader parses it.
                context.Stream.Seek(0, SeekOrigin.Begin);
                glyphMap = manager.GetReader<TtfGlyphMap>().ReadType(context, instance);
            }
            return glyphMap;
        }

        #endregion
    }
}
