/*
 * Makes CircularBuffer usable by a reader and a writer on different threads. Block queries and
 * commits run under a lock on the inner buffer. Two auto-reset events let each side sleep until
 * the other has acted: Enqueue sets the write event that WaitBufferedBlock waits on, and Dequeue
 * sets the read event that WaitFreeBlock waits on. The cancel methods set the same events without
 * moving data, so a waiter wakes and rechecks state such as EnqueueCompleted and EnqueueException,
 * which the writer sets when it stops.
 */
using System;
using System.Threading;
#pragma warning disable 420

namespace Evtero.Utils
{
    public class WaitableCircularBuffer : Disposable
    {
        private readonly CircularBuffer _buffer;
        /// <summary>
        /// Set after each Enqueue and by CancelWaitBufferedBlock.
        /// </summary>
        private readonly AutoResetEvent _writeEvent;
        /// <summary>
        /// Set after each Dequeue and by CancelWaitFreeBlock.
        /// </summary>
        private readonly AutoResetEvent _readEvent;

        public Exception EnqueueException;
        public bool EnqueueCompleted;

        public event Action<long, long> BufferChanged;

        public WaitableCircularBuffer(int capacity)
        {
            _readEvent = new AutoResetEvent(false);
            _writeEvent = new AutoResetEvent(false);
            _buffer = new CircularBuffer(capacity);
        }

        public int Capacity
        {
            get { return _buffer.Capacity; }
        }

        public long Head
        {
            get { return _buffer.Head; }
        }

        public long Tail
        {
            get { return _buffer.Tail; }
        }

        public int DataLength
        {
            get
            {
                lock (_buffer)
                {
                    return _buffer.DataLength;
                }
            }
        }

        public DataLine BufferedBlock(long offset)
        {
            lock (_buffer)
            {
                return _buffer.BufferedBlock(offset);
            }
        }

        public DataLine FreeBlock()
        {
            lock (_buffer)
            {
                return _buffer.FreeBlock();
            }
        }

        /// <summary>
        /// An auto-reset event remembers one Set. If data was enqueued before this call, it returns
        /// at once, and a second wait blocks.
        /// </summary>
        public void WaitBufferedBlock()
        {
            _writeEvent.WaitOne();
        }

        public void WaitFreeBlock()
        {
            _readEvent.WaitOne();
        }

        public void Dequeue(int length)
        {
            lock (_buffer)
            {
                _buffer.Dequeue(length);
            }

            // BufferChanged is raised outside the lock, with the positions read after the commit.
            if (BufferChanged != null)
            {
                BufferChanged(_buffer.Head, _buffer.Tail);
            }
           
            // Wakes a writer that is waiting in WaitFreeBlock for space.
            _readEvent.Set();
        }

        public void Enqueue(int length)
        {
            lock (_buffer)
            {
                _buffer.Enqueue(length);
            }
            if (BufferChanged != null)
            {
                BufferChanged(_buffer.Head, _buffer.Tail);
            }
            // Wakes a reader that is waiting in WaitBufferedBlock for data.
            _writeEvent.Set();
        }

        public void CancelWaitFreeBlock()
        {
            _readEvent.Set();
        }

        public void CancelWaitBufferedBlock()
        {
            _writeEvent.Set();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _readEvent.Dispose();
                _writeEvent.Dispose();
            }
        }
    }
}
