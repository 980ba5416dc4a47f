/*
 * Pairs one rendered bitmap with per-glyph placement descriptions; only code in this assembly can
 * construct a batch.
 */
namespace Evtero.TtfFont
{
    public class GlyphBatch
    {
        public readonly GlyphBitmapDescription BitmapDescription;
        public readonly GlyphDescription[] Glyphs;

        internal GlyphBatch(GlyphBitmapDescription bitmapDescription, GlyphDescription[] glyphs)
        {
            BitmapDescription = bitmapDescription;
            Glyphs = glyphs;
        }
    }
}
