using System;
using System.Threading;
using System.Threading.Tasks;
using Core.Async;
using Xunit;

namespace Game.Tests.CoreAsync
{
    public class AsyncLockTests
    {
        [Fact]
        public async Task SemaphoreQueuesWaitersInOrderAndDropsCanceledOnes()
        {
            var semaphore = new AsyncSemaphore(1);
            await semaphore.WaitAsync(CancellationToken.None);
            var cts = new CancellationTokenSource();
            var canceled = semaphore.WaitAsync(cts.Token);
            var second = semaphore.WaitAsync(CancellationToken.None);

            cts.Cancel();
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => canceled);
            Assert.False(second.IsCompleted);

            semaphore.Release();
            await second;
            Assert.False(semaphore.WaitAsync(CancellationToken.None).IsCompleted);
        }

        [Fact]
        public async Task ReadersShareAndAWriterWaitsForThemAndBlocksNewReaders()
        {
            var rwLock = new AsyncReaderWriterLock();
            var reader1 = await rwLock.ReaderLockAsync(CancellationToken.None);
            var reader2 = await rwLock.ReaderLockAsync(CancellationToken.None);
            var writer = rwLock.WriterLockAsync(CancellationToken.None);
            var lateReader = rwLock.ReaderLockAsync(CancellationToken.None);
            Assert.False(writer.IsCompleted);
            Assert.False(lateReader.IsCompleted);

            reader1.Dispose();
            Assert.False(writer.IsCompleted);
            reader2.Dispose();
            (await writer).Dispose();
            (await lateReader).Dispose();
            (await rwLock.WriterLockAsync(CancellationToken.None)).Dispose();
        }
    }
}
