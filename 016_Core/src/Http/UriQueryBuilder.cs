using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Core.Http
{
    /// <summary>
    /// Turns the entries of a dictionary, or else the public instance fields of a request object,
    /// into name=value pairs; null values are left out and constants are not fields of the instance.
    /// </summary>
    public static class UriQueryBuilder
    {
        public static string Build(object request, bool encode = false)
        {
            var pairs = (request as IEnumerable<KeyValuePair<string, string>> ?? request.GetType()
                .GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Select(f => new KeyValuePair<string, string>(f.Name, ToString(f.GetValue(request)))))
                .Where(p => p.Value != null);
            return Join(pairs, encode);
        }

        public static string Build(Dictionary<string, string> query)
        {
            return Join(query, true);
        }

        public static string Build(string uri, object request)
        {
            var query = Build(request, encode: true);
            if (query.Length == 0)
                return uri;
            return uri + (uri.Contains("?") ? "&" : "?") + query;
        }

        private static string Join(IEnumerable<KeyValuePair<string, string>> pairs, bool encode)
        {
            return string.Join("&", pairs.Select(p => p.Key + "=" + (encode ? Uri.EscapeDataString(p.Value ?? string.Empty) : p.Value)));
        }

        private static string ToString(object value)
        {
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
