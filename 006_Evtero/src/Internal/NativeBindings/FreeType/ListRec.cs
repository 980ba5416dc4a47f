/*
 * FreeType list record with sequential layout: head and tail node pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
	[StructLayout(LayoutKind.Sequential)]
    internal struct ListRec
    {
        internal IntPtr head;
        internal IntPtr tail;
    }
}
