using Newtonsoft.Json;

namespace VDS.RPC
{
    /// <summary>
    /// Writes an object out as indented JSON for the log.
    /// </summary>
    public static class ObjectDumper
    {
        public static string Dump(object value)
        {
            return JsonConvert.SerializeObject(value, Formatting.Indented);
        }
    }
}
