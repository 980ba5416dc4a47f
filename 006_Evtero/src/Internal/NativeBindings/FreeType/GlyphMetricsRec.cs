/*
 * FreeType glyph metrics with sequential layout; every field is pointer-sized, so the struct is
 * eight pointers wide and its size follows the process.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
	[StructLayout(LayoutKind.Sequential)]
    internal struct GlyphMetricsRec
    {
        internal IntPtr width;
        internal IntPtr height;
        internal IntPtr horiBearingX;
        internal IntPtr horiBearingY;
        internal IntPtr horiAdvance;
        internal IntPtr vertBearingX;
        internal IntPtr vertBearingY;
        internal IntPtr vertAdvance;
    }
}
