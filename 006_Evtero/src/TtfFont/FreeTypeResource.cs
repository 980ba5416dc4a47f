/*
 * Keeps a font file's bytes in unmanaged memory together with its own FreeType library handle, and
 * creates FreeTypeFont objects that read from that memory. IsCompatible checks a stream's header
 * and FromStream copies the stream into memory. Dispose frees the memory and releases the handle,
 * so fonts created from this resource should be disposed first.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.TtfFont
{
    public sealed class FreeTypeResource : TtfResource
    {
        private static readonly byte[] TtfMagicNumber = { 0x00, 0x01, 0x00, 0x00, 0x00 };
        private static readonly byte[] OtfMagicNumber = { 0x4F, 0x54, 0x54, 0x4F, 0x00 };

        private readonly IntPtr _pointer;
        private readonly int _size;

        private readonly FreeTypeHandle _handle;

        public static bool IsCompatible(Stream st)
        {
            var header = new byte[5];
            // Reads up to five bytes from the current position and advances the stream, so a
            // caller that goes on to load it starts after the header unless it rewinds.
            st.Read(header, 0, 5);
            return IsCompatible(header, TtfMagicNumber) || IsCompatible(header, OtfMagicNumber);
        }

        private static bool IsCompatible(byte[] header, byte[] pattern)
        {
            var result = true;
            // Compares the bytes in order and stops at the first mismatch: the iterator part
            // stores each comparison in result, and the condition ends the loop once it is false.
            for (var i = 0; i < pattern.Length && result; result = pattern[i] == header[i], ++i) ;
            return result;
        }

        public static FreeTypeResource FromStream(Stream stream)
        {
            // Length is cast to int, and the whole stream goes into one AllocHGlobal block that
            // this resource then owns.
            var len = (int)stream.Length;
            var pointer = Marshal.AllocHGlobal(len);
            stream.Read(pointer, len, 0, len);
            return new FreeTypeResource(pointer, len);
        }

        public FreeTypeResource(IntPtr pointer, int size)
        {
            _handle = new FreeTypeHandle();
            _handle.AddReference();

            _pointer = pointer;
            _size = size;
        }

        public override ITtfFont CreateTtfFont()
        {
            // Every font created here shares this resource's buffer and library handle.
            return new FreeTypeFont(_handle, _pointer, _size);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _handle.Release();
                Marshal.FreeHGlobal(_pointer);
            }
            base.Dispose(disposing);
        }
    }
}
