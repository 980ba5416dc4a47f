/*
 * FreeType glyph base record: library and class pointers, a Glyph_Format, then an advance Vector,
 * all in native order.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
	[StructLayout(LayoutKind.Sequential)]
    internal struct GlyphRec
    {
        internal IntPtr library;
        internal IntPtr clazz;
        internal Glyph_Format format;
        internal Vector advance;
    }
}
