using System;
using System.IO;

namespace Evtero.Utils
{
    /// <summary>
    /// Read-only stream over a WaitableCircularBuffer that another thread fills. The buffer's
    /// counters are stream offsets, so the last TailSize bytes read stay in the buffer and a seek
    /// back into them is served from memory. When a read finds no data it reports Buffering and
    /// waits until Edge bytes are ahead (or the writer is done), then reports Full.
    /// </summary>
    public class PrecacheBufferedStream : Stream
    {
        private readonly int _tailSize;
        private readonly int _edge;
        private readonly WaitableCircularBuffer _buffer;
        private long _position;
        private bool _ended;
        private bool _disposed;

        public event Action<PrecacheBufferedStream> StreamEnded;
        public event Action<PrecacheBufferedStream, Exception> ExceptionOccured;
        public event Action<BufferState> BufferStateChanged;

        public PrecacheBufferedStream(int tailSize, int edge, WaitableCircularBuffer buffer)
        {
            _tailSize = tailSize;
            _edge = edge;
            _buffer = buffer;
            _buffer.AddReference();
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return true; } }
        public override bool CanWrite { get { return false; } }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { return _position; }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            while (true)
            {
                long available = _buffer.Tail - _position;
                if (available > 0)
                {
                    int read = 0;
                    while (read < count && _position < _buffer.Tail)
                    {
                        var block = _buffer.BufferedBlock(_position - _buffer.Head);
                        int length = Math.Min(block.Length, count - read);
                        Buffer.BlockCopy(block.Data, block.Offset, buffer, offset + read, length);
                        read += length;
                        _position += length;
                    }
                    DropTail();
                    return read;
                }

                if (_buffer.EnqueueException != null)
                {
                    if (!_ended)
                    {
                        _ended = true;
                        var exceptionOccured = ExceptionOccured;
                        if (exceptionOccured != null)
                            exceptionOccured(this, _buffer.EnqueueException);
                    }
                    return 0;
                }

                if (_buffer.EnqueueCompleted)
                {
                    if (!_ended)
                    {
                        _ended = true;
                        var streamEnded = StreamEnded;
                        if (streamEnded != null)
                            streamEnded(this);
                    }
                    return 0;
                }

                OnBufferStateChanged(BufferState.Buffering);
                while (_buffer.Tail - _position < _edge && !_buffer.EnqueueCompleted)
                    _buffer.WaitBufferedBlock();
                OnBufferStateChanged(BufferState.Full);
            }
        }

        /// <summary>
        /// Backward seeks reach only the kept tail; forward seeks read and skip.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            long target;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    target = offset;
                    break;
                case SeekOrigin.Current:
                    target = _position + offset;
                    break;
                default:
                    throw new NotSupportedException();
            }

            if (target < _buffer.Head)
                throw new NotSupportedException("seek before the kept tail");

            if (target <= _buffer.Tail)
            {
                _position = target;
                return _position;
            }

            var skip = new byte[4096];
            while (_position < target)
            {
                if (Read(skip, 0, (int)Math.Min(skip.Length, target - _position)) == 0)
                    break;
            }
            return _position;
        }

        public override void Flush()
        {
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _disposed = true;
                _buffer.Release();
            }
            base.Dispose(disposing);
        }

        private void DropTail()
        {
            long excess = _position - _tailSize - _buffer.Head;
            while (excess > 0)
            {
                var block = _buffer.BufferedBlock(0);
                int length = (int)Math.Min(excess, block.Length);
                if (length == 0)
                    break;
                _buffer.Dequeue(length);
                excess -= length;
            }
        }

        private void OnBufferStateChanged(BufferState state)
        {
            var bufferStateChanged = BufferStateChanged;
            if (bufferStateChanged != null)
                bufferStateChanged(state);
        }
    }
}
