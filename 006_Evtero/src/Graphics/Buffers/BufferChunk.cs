/*
 * Describes a writable window of memory: the base pointer, the byte stride, the index of the first
 * free element, and how many elements are available from there.
 */
using System;

namespace Evtero.Graphics.Buffers
{
    public struct BufferChunk
    {
        public readonly IntPtr Pointer;
        public readonly int Start;
        public readonly int Stride;
        public readonly int Capacity;

        public BufferChunk(IntPtr pointer, int stride, int start, int capacity)
        {
            Pointer = pointer;
            Stride = stride;
            Start = start;
            Capacity = capacity;
        }
    }
}
