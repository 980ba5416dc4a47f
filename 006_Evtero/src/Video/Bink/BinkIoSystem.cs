/*
 * Feeds a native Bink decoder from a managed stream. Each read lands in a reusable managed buffer
 * and is copied to the native destination pointer. The instance holds a reference on the stream
 * from construction until Dispose, and its native handle is what the decoder opens through the
 * custom IO callbacks.
 */
using Evtero.Utils;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Evtero.Video.Bink
{
    internal class BinkIoSystem : NativeObject
    {
        public BinkIoSystem(Stream stream, int bufferSize)
        {
            _stream = stream;
            _stream.AddReference();
            _buffer = new byte[bufferSize];
        }

        public uint ReadFrame(uint framenum, int origofs, long dest, uint size)
        {
            return Read(origofs, new IntPtr(dest), size);
        }

        public uint ReadHeader(int offset, nint destionation, uint size)
        {
            return Read(offset, destionation, size);
        }

        /// <summary>
        /// The buffer grows when a request is larger than it. An offset of -1 continues from the
        /// current stream position instead of seeking. Only the bytes actually read are copied, so
        /// a short read at end of stream returns a smaller count.
        /// </summary>
        private uint Read(int offset, nint destination, uint size)
        {
            if (_buffer.Length < size)
            {
                _buffer = new byte[(int)size];
            }

            if (offset != -1)
            {
                _stream.Seek(offset, SeekOrigin.Begin);
            }

            int readSize = _stream.Read(_buffer, 0, (int)size);
            Marshal.Copy(_buffer, 0, destination, readSize);
            return (uint)readSize;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _stream.Release();
            }
        }

        private readonly Stream _stream;
        private byte[] _buffer;
    }
}
