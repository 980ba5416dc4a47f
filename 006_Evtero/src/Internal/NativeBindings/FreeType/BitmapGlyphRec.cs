/*
 * FreeType bitmap glyph: GlyphRec and BitmapRec are embedded by value, so the layout must match
 * the native one.
 */
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
	[StructLayout(LayoutKind.Sequential)]
    internal struct BitmapGlyphRec
    {
        internal GlyphRec root;
        internal int left;
        internal int top;
        internal BitmapRec bitmap;
    }
}
