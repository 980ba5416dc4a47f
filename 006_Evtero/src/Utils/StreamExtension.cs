using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Evtero.Utils
{
    public static class StreamExtension
    {
        private static readonly uint[] Crc32Table = CreateCrc32Table();

        /// <summary>
        /// Reads length bytes from the current position; a shorter stream gives a shorter array.
        /// </summary>
        public static byte[] ToByteArray(this Stream stream, int length)
        {
            var result = new byte[length];
            int read = 0;
            while (read < length)
            {
                int count = stream.Read(result, read, length - read);
                if (count == 0)
                    break;
                read += count;
            }
            if (read < length)
                Array.Resize(ref result, read);
            return result;
        }

        /// <summary>
        /// Reads up to count bytes into native memory of bufferSize bytes at buffer + offset, until
        /// count bytes or the end of the stream; returns the bytes read.
        /// </summary>
        public static int Read(this Stream stream, IntPtr buffer, int bufferSize, int offset, int count)
        {
            if (offset + count > bufferSize)
                throw new ArgumentOutOfRangeException("count");
            var chunk = new byte[Math.Min(count, 64 * 1024)];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(chunk, 0, Math.Min(chunk.Length, count - read));
                if (n == 0)
                    break;
                Marshal.Copy(chunk, 0, buffer + offset + read, n);
                read += n;
            }
            return read;
        }

        /// <summary>
        /// CRC-32 (as zlib computes it) of the bytes from the current position to the end. The
        /// position is restored afterwards.
        /// </summary>
        public static uint CalculateCrc32(this Stream stream, int bufferSize)
        {
            long position = stream.Position;
            var buffer = new byte[bufferSize];
            uint crc = 0xFFFFFFFF;
            int count;
            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < count; i++)
                    crc = Crc32Table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            }
            stream.Position = position;
            return crc ^ 0xFFFFFFFF;
        }

        /// <summary>
        /// A view of the stream whose Dispose leaves the stream open.
        /// </summary>
        public static Stream AsNotOwningStream(this Stream stream)
        {
            return new NotOwningStream(stream);
        }

        private static uint[] CreateCrc32Table()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
            return table;
        }

        private class NotOwningStream : Stream
        {
            private readonly Stream _stream;

            public NotOwningStream(Stream stream)
            {
                _stream = stream;
            }

            public override bool CanRead { get { return _stream.CanRead; } }
            public override bool CanSeek { get { return _stream.CanSeek; } }
            public override bool CanWrite { get { return _stream.CanWrite; } }
            public override long Length { get { return _stream.Length; } }

            public override long Position
            {
                get { return _stream.Position; }
                set { _stream.Position = value; }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return _stream.Read(buffer, offset, count);
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                return _stream.Seek(offset, origin);
            }

            public override void Flush()
            {
                _stream.Flush();
            }

            public override void SetLength(long value)
            {
                _stream.SetLength(value);
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                _stream.Write(buffer, offset, count);
            }
        }
    }
}
