using System;
using Newtonsoft.Json;

namespace SF.Common.Network
{
    /// <summary>
    /// Reads and writes the server's DTOs.
    /// </summary>
    public interface IDtoFormatter
    {
        object Deserialize(Type type, string text);
    }

    public class JsonFormatter : IDtoFormatter
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public object Deserialize(Type type, string text)
        {
            return JsonConvert.DeserializeObject(text, type, Settings);
        }
    }
}
