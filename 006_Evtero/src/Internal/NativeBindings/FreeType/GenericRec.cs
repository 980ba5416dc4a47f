/*
 * FreeType generic slot with sequential layout: a data pointer and a finalizer pointer, both
 * pointer-sized.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct GenericRec
    {
        internal IntPtr data;
        public IntPtr finalizer;
    }
}
