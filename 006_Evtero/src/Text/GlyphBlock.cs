/*
 * Laid-out text: its glyph lines, their overall bounds and a vertical justification value.
 */
namespace Evtero.Text
{
    public struct GlyphBlock
    {
        public GlyphLine[] GlyphsLines;
        public SizeF Bounds;
        public float VerticalJustify;
    }
}
