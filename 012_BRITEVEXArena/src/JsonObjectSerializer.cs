using System.IO;
using System.Text;
using Core.Settings;
using Newtonsoft.Json;

namespace BRITEVEX.Arena
{
    /// <summary>
    /// Reads and writes one value as JSON text (UTF-8); the stream is left open.
    /// </summary>
    public class JsonObjectSerializer : IObjectSerializer
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.CreateDefault();

        public T Read<T>(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
            using (var jsonReader = new JsonTextReader(reader))
            {
                return Serializer.Deserialize<T>(jsonReader);
            }
        }

        public void Write<T>(Stream stream, T value)
        {
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true))
            {
                Serializer.Serialize(writer, value, typeof(T));
            }
        }
    }
}
