/*
 * FreeType bitmap description in sequential native order: rows and width give its size, pitch is
 * the row stride, buffer points to pixels, and palette fields follow.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct BitmapRec
    {
        internal int rows;
        internal int width;
        internal int pitch;
        internal IntPtr buffer;
        internal short num_grays;
        internal Pixel_Mode pixel_mode;
        internal byte palette_mode;
        internal IntPtr palette;
    }
}
