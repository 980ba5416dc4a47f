namespace Evtero.TtfFont
{
    /// <summary>
    /// All values are in pixels. Offset and dimension describe the glyph box, while the two "Size"
    /// fields are advances.
    /// </summary>
    public struct GlyphDescription
    {
        public int CharIndex; // FreeType character index
        public int GlyphOffsetX; // x coordinate of glyph (position on baseline)
        public int GlyphOffsetY; // y coordinate of glyph (position on baseline)
        public int GlyphDimensionWidth; // width of glyph
        public int GlyphDimensionHeight; // height of glyph
        public int GlyphSizeWidth; // advance x
        public int GlyphSizeHeight; // advance y
        /// <summary>
        /// Position of the glyph inside the shared batch bitmap.
        /// </summary>
        public int OffsetInBitmapX; // glyph x offset in bitmap
        public int OffsetInBitmapY; // glyph y offset in bitmap
    }
}
