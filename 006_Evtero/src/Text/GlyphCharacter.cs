/*
 * Pairs a glyph with its advance value.
 */
namespace Evtero.Text
{
    public struct GlyphCharacter
    {
        public Glyph Glyph;
        public float Advance;
    }
}
