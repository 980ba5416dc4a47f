using System.Collections.Generic;
using Newtonsoft.Json;

namespace SF.Common.EventStreaming
{
    /// <summary>
    /// Reads the bundled config: a JSON object of event type to the share of players it is sent for.
    /// </summary>
    public class EventStreamingConfigParser
    {
        public EventStreamingConfig Parse(string json)
        {
            var config = new EventStreamingConfig();
            var percents = JsonConvert.DeserializeObject<Dictionary<string, int>>(json);
            if (percents != null)
            {
                foreach (var percent in percents)
                {
                    config.Percents[percent.Key] = percent.Value;
                }
            }
            return config;
        }
    }
}
