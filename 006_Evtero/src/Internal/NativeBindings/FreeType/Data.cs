/*
 * Sequential pair of a native pointer and an int length, laid out for interop.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
	[StructLayout(LayoutKind.Sequential)]
    internal struct Data
    {
        public IntPtr pointer;
        public int length;
    }
}
