/*
 * FreeType character map with sequential layout: a face pointer, an Encoding value and two ushort
 * identifiers, in that order.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
	[StructLayout(LayoutKind.Sequential)]
    internal struct CharMapRec
    {
        internal IntPtr face;
        internal Encoding encoding;
        internal ushort platform_id;
        internal ushort encoding_id;
    }
}
