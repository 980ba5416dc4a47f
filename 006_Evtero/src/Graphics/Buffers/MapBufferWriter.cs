/*
 * Writes straight into the mapped GPU buffer. BeginWrite maps with discard and restarts at element
 * 0. ContinueWrite maps without overwrite and starts after the elements already written. EndWrite
 * adds the new count and unmaps. A zero pointer means the buffer is not mapped.
 */
using System;

namespace Evtero.Graphics.Buffers
{
    public class MapBufferWriter : GraphicsObject, IBufferWriter
    {
        private readonly AbstractBuffer _buffer;
        private readonly int _stride;
        private IntPtr _pointer;
        private int _writedElements;

        public MapBufferWriter(IGraphicsDevice device, AbstractBuffer buffer)
            : base(device)
        {
            _buffer = buffer;
            _stride = buffer.Stride;
        }

        public BufferChunk BeginWrite()
        {
            if (_pointer == IntPtr.Zero)
            {
                _pointer = _buffer.Map(BufferMapMode.WriteDiscard);
                _writedElements = 0;
            }
            return new BufferChunk(_pointer, _stride, 0, _buffer.ElementsCount);
        }

        public BufferChunk ContinueWrite()
        {
            if (_pointer == IntPtr.Zero)
                _pointer = _buffer.Map(BufferMapMode.WriteNoOverwrite);
            // Example: with 1000 elements and 300 already written, the chunk starts at 300 with a
            // capacity of 700.
            return new BufferChunk(_pointer, _stride, _writedElements, _buffer.ElementsCount - _writedElements);
        }

        public AbstractBuffer EndWrite(int writedElements)
        {
            if (_pointer != IntPtr.Zero)
            {
                _writedElements += writedElements;
                _buffer.UnMap();
                _pointer = IntPtr.Zero;
            }
            return _buffer;
        }

        /// <summary>
        /// After context loss the old mapping is gone, so the next write maps again. When the
        /// context is ready, the count restarts at 0.
        /// </summary>
        protected override void OnContextLost()
        {
            _pointer = IntPtr.Zero;
        }

        protected override void OnContextReady()
        {
            _writedElements = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _buffer.Dispose();
            base.Dispose(disposing);
        }
    }
}
