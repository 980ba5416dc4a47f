namespace Evtero.TtfFont
{
    /// <summary>
    /// All values are in pixels. Offset and size describe the glyph's bitmap, while the two
    /// "Dimension" fields are advances.
    /// </summary>
    public struct GlyphDescription
    {
        public int CharIndex; // FreeType character index
        public int GlyphOffsetX; // x coordinate of glyph (position on baseline)
        public int GlyphOffsetY; // y coordinate of glyph (position on baseline)
        public int GlyphDimensionWidth; // advance x
        public int GlyphDimensionHeight; // advance y
        public int GlyphSizeWidth; // width of glyph
        public int GlyphSizeHeight; // height of glyph
        /// <summary>
        /// Position of the glyph inside the shared batch bitmap.
        /// </summary>
        public int OffsetInBitmapX; // glyph x offset in bitmap
        public int OffsetInBitmapY; // glyph y offset in bitmap
    }
}
