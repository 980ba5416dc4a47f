/*
 * Copies one stream into another from their current positions, in chunks, using pooled 8192*10 =
 * 81920-byte buffers of which two are created up front. Neither method flushes or rewinds either
 * stream.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Utils
{
    public static class StreamExtensions
    {
        private static readonly ThreadSafeObjectPool<byte[]> BufferPool = new ThreadSafeObjectPool<byte[]>(() => new byte[8192*10], 2);

        public static void FastCopyTo(this Stream stream, Stream destination)
        {
            // If both pooled buffers are in use, the pool creates another, which joins the pool
            // when returned.
            byte[] buffer = BufferPool.TakeOne();
            try
            {
                int bytesRead;
                // A read of 0 marks the end; only bytesRead bytes are written because a read may
                // fill the buffer partly.
                while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    destination.Write(buffer, 0, bytesRead);
                }
            }
            finally
            {
                // Returned even when a read or write throws.
                BufferPool.Return(buffer);
            }
        }

        public static async Task FastCopyToAsync(this Stream stream, Stream destination, CancellationToken cancellationToken)
        {
            byte[] buffer = BufferPool.TakeOne();
            try
            {
                int bytesRead;
                // ConfigureAwait(false) keeps continuations off the caller's synchronization
                // context; cancellation throws from ReadAsync or WriteAsync and the buffer is
                // still returned.
                while ((bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) != 0)
                {
                    await destination.WriteAsync(buffer, 0, bytesRead, cancellationToken).ConfigureAwait(false);
                }
            }
            finally
            {
                BufferPool.Return(buffer);
            }
        }
    }
}
