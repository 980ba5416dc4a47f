using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
    /// <summary>
    /// This structure holds a simple vector.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector
    {
        /// <summary>
        /// Two 32-bit coordinates, so SizeInBytes is 8.
        /// </summary>
        public int x;
        public int y;

        internal static int SizeInBytes { get { return Marshal.SizeOf(typeof(Vector)); } }
    }

    /// <summary>
    /// This structure defines a region of a glyph's outline.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct OutlineFuncsRec
    {
        /// <summary>
        /// Called to move to a destination (initial).
        /// </summary>
        public IntPtr move_to;

        /// <summary>
        /// Called to draw a line.
        /// </summary>
        public IntPtr line_to;
        
        /// <summary>
        /// Called to draw a conic Bezier curve.
        /// </summary>
        public IntPtr conic_to;

        /// <summary>
        /// Called to draw a cubic Bezier curve.
        /// </summary>
        public IntPtr cubic_to;

        [MarshalAs(UnmanagedType.I4)]
        /// <summary>
        /// A right-shift to apply to the original coordinates.
        /// </summary>
        internal int shift;

        /// <summary>
        /// An offset to add to all coordinates.
        /// </summary>
        internal IntPtr delta;

        /// <summary>
        /// Asks the marshaller, so layout padding is included. With 8-byte pointers this is 8*4 + 4 +
        /// 4 padding + 8 = 48; with 4-byte pointers it is 4*4 + 4 + 4 = 24.
        /// </summary>
        internal static int SizeInBytes { get { return Marshal.SizeOf(typeof(OutlineFuncsRec)); } }
    }

    /// <summary>
    /// A structure used to model a single span of gray pixels when rendering an anti-aliased bitmap.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SpanRec
    {
        /// <summary>
        /// Sequential layout gives 2 + 2 + 1 bytes, padded to 6 for the 2-byte alignment.
        /// </summary>
        internal Int16 x;        /* Span's first pixel: X coordinate              */
        internal UInt16 len;      /* Number of pixels in span      */
        internal Byte coverage; /* Span's constant-alpha value        */

        internal static int SizeInBytes { get { return Marshal.SizeOf(typeof(SpanRec)); } }
    }

    /// <summary>
    /// The callback fields hold raw function pointers. A pointer made from a managed delegate is
    /// valid only while that delegate stays reachable.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RasterParamsRec
    {
        internal IntPtr /* const FT_Bitmap* */  target;
        internal IntPtr  /*const void* */         source;
        [MarshalAs(UnmanagedType.I4)]
        public Int32        flags;

        public IntPtr /* FT_SpanFunc */     gray_spans;
        public IntPtr /* FT_SpanFunc */     black_spans; /* unused */
        public IntPtr /* FT_Raster_BitTest_Func */  bit_test; /* unused */
        public IntPtr /* FT_Raster_BitSet_Func */   bit_set; /* unused */
        public IntPtr  /*void* */             user;
        /// <summary>
        /// Embedded by value, so its full size is part of this struct's size.
        /// </summary>
        internal BBoxRec clip_box;

        internal static int SizeInBytes { get { return Marshal.SizeOf(typeof(RasterParamsRec)); } }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ListNodeRec
    {
        internal IntPtr/* FT_ListNode* */  prev;
        internal IntPtr/* FT_ListNode* */  next;
        internal IntPtr data;

        internal static int SizeInBytes { get { return Marshal.SizeOf(typeof(ListNodeRec)); } }
    }

    /// <summary>
    /// This structure models the metrics of a bitmap strike (i.e., a set of glyphs for a given point size and resolution) in a bitmap font.
    /// It is used for the 'available_sizes' field of FT_Face.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BitmapSizeRec
    {
        internal Int16   height;
        internal Int16   width;

        /// <summary>
        /// Sequential layout pads the two Int16 fields to pointer alignment. With 8-byte pointers
        /// the struct is 2 + 2 + 4 padding + 3*8 = 32 bytes; with 4-byte pointers it is 16.
        /// </summary>
        internal IntPtr    size;

        internal IntPtr   x_ppem;
        internal IntPtr   y_ppem;

        internal static int SizeInBytes { get { return Marshal.SizeOf(typeof(BitmapSizeRec)); } }

    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ParameterRec
    {
        /// <summary>
        /// UIntPtr makes the width of this field follow the process pointer size.
        /// </summary>
        internal UIntPtr /* FT_ULong */  tag;
        internal IntPtr /* FT_Pointer */  data;
        internal static int SizeInBytes { get { return Marshal.SizeOf(typeof(ParameterRec)); } }

    }
}
