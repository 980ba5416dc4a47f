/*
 * Turns request data into body bytes. Byte arrays pass through unchanged, other objects and
 * dictionaries become a query string through UriQueryBuilder, and strings are encoded as Latin-1.
 * A null input gives an empty array.
 */
using System.Collections.Generic;
using System.Text;

namespace Core.Http
{
    public static class HttpUtil
    {
        public static byte[] GetRequestBytes(object request)
        {
            return request != null ? request as byte[] ?? GetRequestBytes(UriQueryBuilder.Build(request)) : new byte[0];
        }

        public static byte[] GetRequestBytes(Dictionary<string, string> query)
        {
            return GetRequestBytes(UriQueryBuilder.Build(query));
        }

        public static byte[] GetRequestBytes(string query)
        {
            return query != null ? Latin1Encoding.Encoding.GetBytes(query) : new byte[0];
        }
    }
}
