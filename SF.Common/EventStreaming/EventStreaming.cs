using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SF.Common.EventStreaming
{
    /// <summary>
    /// Queues events until a sender is set, then flushes them in batches. A failed send puts the
    /// batch back at the front of the queue.
    /// </summary>
    public class EventStreaming : IEventStreaming
    {
        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("EventStreaming");

        private readonly object _lock = new object();
        private readonly Dictionary<string, Func<string>> _variables = new Dictionary<string, Func<string>>();
        private readonly List<IDictionary<string, object>> _queue = new List<IDictionary<string, object>>();
        private IEventSender _sender;
        private Timer _timer;
        private int _sending;

        public EventStreaming()
        {
            DispatchPeriod = TimeSpan.FromSeconds(10);
            DispatchSize = 10;
        }

        public EventStreamingConfig Config { get; private set; }

        public TimeSpan DispatchPeriod { get; set; }

        public int DispatchSize { get; set; }

        public long Seed { get; set; }

        public void Configure(EventStreamingConfig config)
        {
            Config = config;
        }

        public void SetEventSender(IEventSender sender)
        {
            _sender = sender;
            _timer?.Dispose();
            _timer = new Timer(_ => Flush(), null, DispatchPeriod, DispatchPeriod);
        }

        public void SetVariable(string name, string value)
        {
            SetVariable(name, () => value);
        }

        public void SetVariable(string name, Func<string> value)
        {
            lock (_lock)
            {
                _variables[name] = value;
            }
        }

        public void SendEvent(ESEventBase e)
        {
            var percent = e.Percent ?? Config?.PercentFor(e.EventType) ?? EventStreamingConfig.AllPlayers;
            if (Math.Abs(Seed % EventStreamingConfig.AllPlayers) >= percent)
            {
                return;
            }
            var fields = e.ToFields();
            bool full;
            lock (_lock)
            {
                foreach (var variable in _variables)
                {
                    if (!fields.ContainsKey(variable.Key))
                    {
                        fields[variable.Key] = variable.Value();
                    }
                }
                _queue.Add(fields);
                full = _queue.Count >= DispatchSize;
            }
            if (full)
            {
                Flush();
            }
        }

        private async void Flush()
        {
            var sender = _sender;
            if (sender == null || Interlocked.Exchange(ref _sending, 1) == 1)
            {
                return;
            }
            List<IDictionary<string, object>> batch;
            lock (_lock)
            {
                var count = Math.Min(DispatchSize, _queue.Count);
                batch = _queue.GetRange(0, count);
                _queue.RemoveRange(0, count);
            }
            try
            {
                if (batch.Count > 0)
                {
                    await sender.Send(batch);
                }
            }
            catch (Exception ex)
            {
                Log.Warn("Unable to send events", ex);
                lock (_lock)
                {
                    _queue.InsertRange(0, batch);
                }
            }
            finally
            {
                Interlocked.Exchange(ref _sending, 0);
            }
        }
    }
}
