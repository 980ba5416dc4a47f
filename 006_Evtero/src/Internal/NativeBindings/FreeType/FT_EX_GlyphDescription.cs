/*
 * Sequential record of nine ints for one glyph: a character index, offsets, two size pairs, and
 * its position within a bitmap, in native order.
 */
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
	[StructLayout(LayoutKind.Sequential)]
	internal struct FT_EX_GlyphDescription
	{
		public int CharIndex;
		public int GlyphOffsetX;
		public int GlyphOffsetY;
		public int GlyphDimensionWidth;
		public int GlyphDimensionHeight;
		public int GlyphSizeWidth;
		public int GlyphSizeHeight;
		public int OffsetInBitmapX;
		public int OffsetInBitmapY;
	}
}
