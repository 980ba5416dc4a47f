/*
 * FreeType bounding box with sequential layout; the pointer-sized fields make its width follow the
 * process's pointer size.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
	[StructLayout(LayoutKind.Sequential)]
    internal struct BBoxRec
    {
        internal IntPtr xMin;
        internal IntPtr yMin;
        internal IntPtr xMax;
        internal IntPtr yMax;
    }
}
