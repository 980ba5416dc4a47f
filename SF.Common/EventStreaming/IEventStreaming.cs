using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SF.Common.EventStreaming
{
    /// <summary>
    /// Analytics events: each one gets the shared variables and is sent in batches of DispatchSize
    /// or every DispatchPeriod, whichever comes first.
    /// </summary>
    public interface IEventStreaming
    {
        EventStreamingConfig Config { get; }

        TimeSpan DispatchPeriod { get; set; }

        int DispatchSize { get; set; }

        long Seed { get; set; }

        void Configure(EventStreamingConfig config);

        void SetEventSender(IEventSender sender);

        void SetVariable(string name, string value);

        void SetVariable(string name, Func<string> value);

        void SendEvent(ESEventBase e);
    }

    public interface IEventSender
    {
        Task Send(IReadOnlyList<IDictionary<string, object>> events);
    }

    /// <summary>
    /// The share of players, in hundred-millionths, whose events of each type are sent; a type not
    /// listed is sent for every player.
    /// </summary>
    public class EventStreamingConfig
    {
        public const int AllPlayers = 100000000;

        public readonly Dictionary<string, int> Percents = new Dictionary<string, int>();

        public int PercentFor(string eventType)
        {
            int percent;
            return Percents.TryGetValue(eventType, out percent) ? percent : AllPlayers;
        }
    }

    /// <summary>
    /// An event's public fields are its payload. Percent, when set, overrides the configured share
    /// of players the event is sent for.
    /// </summary>
    public abstract class ESEventBase
    {
        protected ESEventBase(string eventType)
        {
            EventType = eventType;
        }

        public string EventType { get; }

        public int? Percent { get; set; }

        public IDictionary<string, object> ToFields()
        {
            var fields = new Dictionary<string, object>();
            foreach (var field in GetType().GetFields())
            {
                if (!field.IsStatic)
                {
                    fields[field.Name] = field.GetValue(this);
                }
            }
            return fields;
        }
    }
}
