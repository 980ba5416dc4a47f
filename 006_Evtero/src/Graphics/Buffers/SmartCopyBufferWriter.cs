/*
 * Stages writes in unmanaged memory sized to the largest buffer. On EndWrite, it uploads them into
 * the smallest of three GPU buffers whose capacity holds the written count.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Graphics.Buffers
{
    public class SmartCopyBufferWriter : Disposable, IBufferWriter
    {
        readonly AbstractBuffer[] _buffers;

        readonly int _stride;
        readonly int _minCapacity;
        readonly int _middleCapacity;
        readonly int _maxCapacity;
        readonly IntPtr _pointer;

        public SmartCopyBufferWriter(AbstractBuffer minBuffer, AbstractBuffer middleBuffer, AbstractBuffer maxBuffer)
        {
            // Slot 2 stays null. When the minimum capacity is not above the middle capacity, the
            // selection never yields 2.
            _buffers = new AbstractBuffer[4];
            _buffers[0] = minBuffer;
            _buffers[1] = middleBuffer;
            _buffers[3] = maxBuffer;

            _stride = _buffers[3].Stride;

            _minCapacity = minBuffer.ElementsCount;
            _middleCapacity = middleBuffer.ElementsCount;
            _maxCapacity = maxBuffer.ElementsCount;

            _pointer = Marshal.AllocHGlobal(_stride * _maxCapacity);
        }

        public BufferChunk BeginWrite()
        {
            return new BufferChunk(_pointer, _stride, 0, _maxCapacity);
        }

        public BufferChunk ContinueWrite()
        {
            return new BufferChunk(_pointer, _stride, 0, _maxCapacity);
        }

        public AbstractBuffer EndWrite(int writedElements)
        {
            // The shifts turn a negative difference into a set bit: bit 0 means the count exceeds
            // the minimum capacity, and bit 1 means it exceeds the middle one. Example with
            // capacities 100, 1000 and 10000: 50 gives 0, 500 gives 1, and 5000 gives 3.
            int j = (((_minCapacity - writedElements) >> 31) & 1) | (((_middleCapacity - writedElements) >> 30) & 2);

            AbstractBuffer selectedBuffer = _buffers[j];
            if (writedElements != 0)
                selectedBuffer.SetData(_pointer, writedElements);
            return selectedBuffer;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _buffers[0].Dispose();
                _buffers[1].Dispose();
                _buffers[3].Dispose();
            }
            Marshal.FreeHGlobal(_pointer);
        }
    }
}
