/*
 * A fixed-size byte ring buffer that tracks reads and writes with two ever-growing 64-bit
 * positions, head and tail. Each position is mapped into the array by masking with Capacity - 1.
 * Instead of copying, it hands out DataLine views of the shared array. A caller fills FreeBlock
 * and commits with Enqueue, or reads BufferedBlock and consumes with Dequeue. A block never runs
 * past the array's end, so data that wraps takes two calls to reach. Nothing here is synchronized;
 * WaitableCircularBuffer adds the locking.
 */
using System;

namespace Evtero.Utils
{
    public class CircularBuffer
    {
        readonly byte[] _buffer;
        readonly int _capacityMask;
        long _head;
        long _tail;
        public readonly int Capacity;

        public CircularBuffer(int capacity)
        {
            if (capacity <= 0)
            {
                throw new ArgumentException("capacity must be greater than zero");
            }

            var newCapacity = capacity;
            // Masking with Capacity - 1 only maps positions correctly for a power of two, so any
            // other requested capacity is replaced here.
            if (!MathHelper.IsPowerOfTwo(newCapacity))
            {
                newCapacity = MathHelper.Bit2(newCapacity) << 1;
            }

            _capacityMask = newCapacity - 1;
            Capacity = newCapacity;

            _buffer = new byte[Capacity];
        }

        public long Head
        {
            get { return _head; }
        }

        public long Tail
        {
            get { return _tail; }
        }

        /// <summary>
        /// The gap between tail and head never exceeds Capacity, because Enqueue only commits
        /// within FreeBlock, so the int cast holds.
        /// </summary>
        public int DataLength
        {
            get { return (int)(_tail - _head); }
        }

        /// <summary>
        /// Returns contiguous readable bytes starting offset bytes past head, stopping at the tail
        /// or the array's end. For example, with Capacity 8, head 6 and tail 11, offset 0 gives
        /// Offset 6 and Length 2.
        /// </summary>
        public DataLine BufferedBlock(long offset)
        {
            if (offset < 0)
            {
                throw new InvalidOperationException();
            }

            // An offset at or past the buffered data yields an empty line instead of an error.
            if (offset >= DataLength)
            {
                return new DataLine { Data = _buffer, Offset = 0, Length = 0 };
            }

            var head = _head + offset;
            var tail = AlignTail(head, _tail);

            return new DataLine
                       {
                           Data = _buffer,
                           Offset = (int)(head & _capacityMask),
                           Length = (int)(tail - head)
                       };
        }

        /// <summary>
        /// Returns contiguous writable space from the tail. With Capacity 8, head 6 and tail 11,
        /// maxTail is 14, giving Offset 3 and Length 3. With an empty buffer at 0, it gives the
        /// whole array.
        /// </summary>
        public DataLine FreeBlock()
        {
            var maxTail = _head + _buffer.Length;
            maxTail = AlignTail(_tail, maxTail);

            return new DataLine
            {
                Data = _buffer,
                Offset = (int)(_tail & _capacityMask),
                Length = (int)(maxTail - _tail)
            };
        }

        public void Dequeue(int length)
        {
            var block = BufferedBlock(0);
            // Only the first contiguous block can be consumed at once. With head 6 and tail 11,
            // Dequeue(5) throws, although five bytes are buffered.
            if (length > block.Length)
            {
                throw new InvalidOperationException();
            }
            _head += length;
        }

        public void Enqueue(int length)
        {
            var block = FreeBlock();
            if (length > block.Length)
            {
                throw new InvalidOperationException();
            }
            _tail += length;
        }

        /// <summary>
        /// If head and tail fall in different passes over the array, tail is clipped to the start
        /// of its pass, which is the array's end for head. For example, AlignTail(6, 11) with
        /// Capacity 8 returns 8, while AlignTail(11, 14) returns 14.
        /// </summary>
        long AlignTail(long head, long tail)
        {
            var mask = ~_capacityMask;

            var h = head & mask;
            var t = tail & mask;

            if (h != t)
            {
                return t;
            }

            return tail;
        }
    }
}
