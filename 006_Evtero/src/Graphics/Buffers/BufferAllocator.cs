/*
 * Hands out consecutive element slots from a BufferChunk as raw pointers, after rounding the first
 * slot up to a power-of-two alignment.
 */
using System;
using Evtero.Utils;

namespace Evtero.Graphics.Buffers
{
    public class BufferAllocator
    {
        readonly int _alignment;
        unsafe byte* _pointer;
        int _stride;
        int _start;
        int _capacity;
        int _allocatedElements;

        public BufferAllocator(int alignment)
        {
            if (!MathHelper.IsPowerOfTwo(alignment))
                throw new ArgumentException();
            // Stored as a mask, so an alignment of 4 becomes 3.
            _alignment = alignment - 1;
        }

        public unsafe void SetBufferChunk(BufferChunk bufferChunk)
        {
            _stride = bufferChunk.Stride;
            // Example: alignment 4 with chunk Start 5 gives _start 8. The pointer stays at element
            // 5, and the 3 skipped elements count as allocated, so the first Alloc returns element
            // 8 and capacity checks include the padding.
            _start = ((bufferChunk.Start + _alignment) & ~_alignment);
            _capacity = bufferChunk.Capacity;

            _pointer = (byte*)bufferChunk.Pointer + _stride * bufferChunk.Start;
            _allocatedElements = _start - bufferChunk.Start;
        }

        public int AllocatedElements{ get { return _allocatedElements; } }
        public int StartElement { get { return _start; } }

        public bool CheckCapacity(int elementsCount)
        {
            return (_allocatedElements + elementsCount) <= _capacity;
        }

        /// <summary>
        /// There is no bound check here, so CheckCapacity must be called first.
        /// </summary>
        public unsafe IntPtr Alloc(int elementsCount)
        {
            int v = _allocatedElements * _stride;
            _allocatedElements += elementsCount;
            return new IntPtr(_pointer + v);
        }
    }
}
