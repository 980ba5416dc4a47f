using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Core.Events;
using Core.Utils;
using Xunit;

namespace Game.Tests.Core
{
    public class ExecAndEventsTests
    {
        private static Func<Func<Task<int>>, Task<int>> Retry(int times, List<string> log, string name)
        {
            return async action =>
            {
                for (int i = 0; ; i++)
                {
                    try
                    {
                        log.Add(name);
                        return await action();
                    }
                    catch (InvalidOperationException) when (i < times)
                    {
                    }
                }
            };
        }

        [Fact]
        public async Task RetryStrategiesWrapInOrderAndRecoverAFailingCall()
        {
            int calls = 0;
            var log = new List<string>();
            Func<Task<int>> flaky = () => ++calls < 3 ? throw new InvalidOperationException() : Task.FromResult(calls);

            var result = await Exec.AsyncBlock(flaky).With(Retry(5, log, "inner")).With(Retry(0, log, "outer")).Build();

            Assert.Equal(3, result);
            Assert.Equal(new[] { "outer", "inner", "inner", "inner" }, log);

            calls = 0;
            log.Clear();
            await Assert.ThrowsAsync<InvalidOperationException>(() => Exec.CreateStrategy(Retry(1, log, "a")).Run(flaky));
            Assert.Equal(new[] { "a", "a" }, log);
        }

        [Fact]
        public void SubscriptionsEndWithTheirTokenAndHistoryIsReplayed()
        {
            var source = new EventSource<int>();
            var seen = new List<int>();
            var token = source.SubscribeWithToken(seen.Add);
            source.Raise(1);
            token.Dispose();
            source.Raise(2);
            Assert.Equal(new[] { 1 }, seen);

            var cts = new CancellationTokenSource();
            source.SubscribeWithCancellation(seen.Add, cts.Token);
            source.Raise(3);
            cts.Cancel();
            source.Raise(4);
            Assert.Equal(new[] { 1, 3 }, seen);

            var history = new HistoricalEventSource();
            history.Raise();
            history.Raise();
            int replayed = 0;
            history.SubscribeWithReplay(() => replayed++);
            Assert.Equal(2, replayed);
        }
    }
}
