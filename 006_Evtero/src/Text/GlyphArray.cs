/*
 * Glyphs looked up for a string, with their [layer, glyph] sub-glyphs; only the first Count
 * entries are filled.
 */
namespace Evtero.Text
{
    public struct GlyphArray
    {
        public Glyph[] Glyphs;
        public SubGlyph[,] SubGlyphs;
        public int Count;

        public static readonly GlyphArray EmptyGlyphArray = new GlyphArray
        {
            Count = 0,
            Glyphs = new Glyph[0],
            SubGlyphs = new SubGlyph[0, 0]
        };
    }
}
