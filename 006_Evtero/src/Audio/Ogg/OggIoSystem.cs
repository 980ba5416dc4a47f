/*
 * Adapts a .NET Stream to fread/fseek/ftell-style callbacks used by native Ogg reading. Reads go
 * through a managed scratch buffer that is then copied to the native pointer. The constructor
 * takes a reference on the stream, and disposing releases it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Audio.Ogg
{
    public class OggIoSystem : NativeObject
    {
        private readonly Stream _stream;
        private byte[] _buffer;

        public OggIoSystem(Stream stream, int bufferSize)
        {
            _buffer = new byte[bufferSize];
            _stream = stream;
            _stream.AddReference();
        }

        public int RawStreamRead(IntPtr ptr, int size, int nmemb)
        {
            // The request is size × nmemb bytes. A scratch buffer that is too small is replaced
            // with one twice the request, so 5000 bytes against a 4096-byte buffer allocates
            // 10000.
            int length = size * nmemb;
            if (_buffer.Length < length)
            {
                _buffer = new byte[length * 2];
            }
            int bytesRead = _stream.Read(_buffer, 0, length);
            // Only the bytes actually read are copied, and that count is returned to the native
            // caller.
            Marshal.Copy(_buffer, 0, ptr, bytesRead);
            return bytesRead;
        }

        public long RawStreamTell()
        {
            return _stream.Position;
        }

        public int RawStreamSeek(long offset, int whence)
        {
            var seekMode = (NativeSeekMode)whence;
            // A non-seekable stream reports -1 and keeps its position.
            if (!_stream.CanSeek)
            {
                return -1;
            }
            SeekOrigin origin;
            switch (seekMode)
            {
                case NativeSeekMode.Cur:
                    origin = SeekOrigin.Current;
                    break;
                case NativeSeekMode.End:
                    origin = SeekOrigin.End;
                    break;
                case NativeSeekMode.Set:
                    origin = SeekOrigin.Begin;
                    break;
                // Any other whence value is cast straight to SeekOrigin.
                default:
                    origin = (SeekOrigin)whence;
                    break;
            }
            _stream.Seek(offset, origin);
            return 0;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _stream.Release();
            }
        }
    }
}
