/*
 * FreeType glyph slot mirrored field by field in sequential layout; nested GenericRec,
 * GlyphMetricsRec, BitmapRec and OutlineRec are embedded by value, so any change in field order,
 * type or count shifts every later field read from native memory.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct GlyphSlotRec
    {
        internal IntPtr library;
        internal IntPtr face;
        internal IntPtr next;
        internal uint reserved;
        internal GenericRec generic;
        internal GlyphMetricsRec metrics;
        internal IntPtr linearHoriAdvance;
        internal IntPtr linearVertAdvance;
        internal Vector advance;
        internal Glyph_Format format;
        internal BitmapRec bitmap;
        internal int bitmap_left;
        internal int bitmap_top;
        internal OutlineRec outline;
        internal uint num_subglyphs;
        internal IntPtr subglyphs;
        internal IntPtr control_data;
        internal IntPtr control_len;
        internal IntPtr lsb_delta;
        internal IntPtr rsb_delta;
        internal IntPtr other;
        /// <summary>
        /// The @ prefix lets the C# keyword internal be used as the field name.
        /// </summary>
        internal IntPtr @internal;
    }
}
