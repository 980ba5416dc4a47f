/*
 * Sequential native bitmap description: rows, width, a pitch for row stride, and a pointer to the
 * pixel buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
	[StructLayout(LayoutKind.Sequential)]
	internal struct FT_EX_GlyphBatch
	{
		public int Rows;
		public int Width;
		public int Pitch;
		public IntPtr Buffer;
    }
}
