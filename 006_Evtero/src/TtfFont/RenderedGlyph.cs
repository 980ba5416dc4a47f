/*
 * A rendered glyph's offset, its dimension, glyph and bitmap sizes, and a native bitmap pointer.
 */
using System;

namespace Evtero.TtfFont
{
	public struct RenderedGlyph
	{
		public Point GlyphOffset;
		public Size GlyphDimension;
		public Size GlyphSize;
		public Size BitmapSize;
		public IntPtr BitmapBuffer;
	}
}
