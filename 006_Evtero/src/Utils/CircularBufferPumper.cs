/*
 * Fills a WaitableCircularBuffer from a stream on a long-running background task that the
 * constructor starts. The task repeatedly takes the free block, reads up to chunkSize bytes into
 * it, and commits them. When the buffer is full, it waits for the reader to free space. However
 * the loop ends — end of stream, an exception or cancellation — the buffer is marked complete and
 * any waiting reader is woken. The stream and buffer get an added reference in the constructor,
 * and the task releases them when it finishes.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Evtero.Utils
{
    public class CircularBufferPumper : Disposable
    {
        private readonly CancellationTokenSource _tokenSource;
        private readonly int _chunkSize;
        private readonly Stream _stream;
        private readonly WaitableCircularBuffer _buffer;

        public CircularBufferPumper(int chunkSize, Stream stream, WaitableCircularBuffer buffer)
        {
            _tokenSource = new CancellationTokenSource();
            
            _chunkSize = chunkSize;

            _stream = stream;
            _stream.AddReference();

            _buffer = buffer;
            _buffer.AddReference();

            Task.Factory.StartNew(
                () =>
                {
                    Prefetch(_tokenSource.Token);
                }, CancellationToken.None, TaskCreationOptions.DenyChildAttach | TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        void Prefetch(CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    var block = _buffer.FreeBlock();
                    // A full buffer blocks here until the reader dequeues or Dispose cancels the
                    // wait. The loop then rechecks the token.
                    if (block.Length == 0)
                    {
                        _buffer.WaitFreeBlock();
                        continue;
                    }

                    // The read is capped by the contiguous free length. With chunkSize 4096 and
                    // 1000 free bytes, at most 1000 are read.
                    var rc = _stream.Read(block.Data, block.Offset, _chunkSize > block.Length ? block.Length : _chunkSize);
                    if (rc == 0)
                    {
                        break;
                    }
                    _buffer.Enqueue(rc);
                }
            }
            catch (Exception exception)
            {
                // The exception is left on the buffer for the reader to find, instead of escaping
                // the task.
                _buffer.EnqueueException = exception;
            }
            finally
            {
                // This runs on every exit path, so a reader waiting for data always wakes and can
                // see EnqueueCompleted.
                _buffer.EnqueueCompleted = true;
                _buffer.CancelWaitBufferedBlock();
                _stream.Release();
                _buffer.Release();
            }
       }

        protected override void Dispose(bool disposing)
        {
            // The token alone cannot stop a task blocked in WaitFreeBlock, so the free-space wait
            // is also released. The buffer is marked complete so the reader stops waiting too.
            _tokenSource.Cancel();
            _buffer.CancelWaitFreeBlock();
            _buffer.EnqueueCompleted = true;
            _buffer.CancelWaitBufferedBlock();
        }
    }
}
