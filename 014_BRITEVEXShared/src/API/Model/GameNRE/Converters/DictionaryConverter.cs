using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRITEVEX.Shared.API.Model.GameNRE.Converters
{
    /// <summary>
    /// Reads untyped JSON into plain values: objects become Dictionary&lt;string, object&gt;, arrays
    /// object[], numbers double. An object read into an array gives its values, an array read into
    /// a dictionary is keyed by index.
    /// </summary>
    public class DictionaryConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(object[]) || objectType == typeof(Dictionary<string, object>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var value = ToPlain(JToken.Load(reader));

            var dictionary = value as Dictionary<string, object>;
            var array = value as object[];
            if (objectType == typeof(object[]) && dictionary != null)
            {
                return dictionary.Values.ToArray();
            }
            if (objectType == typeof(Dictionary<string, object>) && array != null)
            {
                return array.Select((v, i) => new { v, i }).ToDictionary(p => p.i.ToString(), p => p.v);
            }
            return value;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
                case JTokenType.Array:
                    return token.Select(ToPlain).ToArray();
                case JTokenType.Integer:
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
