/*
 * Writes go to unmanaged staging memory sized to the whole buffer. Each BeginWrite or
 * ContinueWrite starts at element 0, and EndWrite uploads the first writedElements elements into
 * the one buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Graphics.Buffers
{
    public class CopyBufferWriter : Disposable, IBufferWriter
    {
        readonly AbstractBuffer _buffer;

        readonly int _stride;
        readonly int _capacity;
        readonly IntPtr _pointer;

        public CopyBufferWriter(AbstractBuffer buffer)
        {
            _buffer = buffer;
            _stride = _buffer.Stride;
            _capacity = _buffer.ElementsCount;
            _pointer = Marshal.AllocHGlobal(_stride * _capacity);
        }

        public BufferChunk BeginWrite()
        {
            return new BufferChunk(_pointer, _stride, 0, _capacity);
        }

        public BufferChunk ContinueWrite()
        {
            return new BufferChunk(_pointer, _stride, 0, _capacity);
        }

        public AbstractBuffer EndWrite(int writedElements)
        {
            if (writedElements != 0)
                _buffer.SetData(_pointer, writedElements);
            return _buffer;
        }

        /// <summary>
        /// The staging memory is freed on every dispose path, but the buffer is disposed only when
        /// disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _buffer.Dispose();
            Marshal.FreeHGlobal(_pointer);
        }
    }
}
