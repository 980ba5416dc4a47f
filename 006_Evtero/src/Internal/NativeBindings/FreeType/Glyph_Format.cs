/*
 * FreeType glyph formats; values are not sequential, and they must match native ones, since
 * GlyphRec and GlyphSlotRec embed this enum.
 */
namespace Evtero.Internal.NativeBindings.FreeType
{
	public enum Glyph_Format
    {
        GLYPH_FORMAT_NONE = 0,
        GLYPH_FORMAT_COMPOSITE = 1668246896,
        GLYPH_FORMAT_BITMAP = 1651078259,
        GLYPH_FORMAT_OUTLINE = 1869968492,
        GLYPH_FORMAT_PLOTTER = 1886154612,
    }
}
