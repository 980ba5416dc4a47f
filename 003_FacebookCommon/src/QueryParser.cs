/*
 * Decodes a query string into a dictionary, splitting on '&' and splitting each pair at its first
 * '='.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Common
{
    public class QueryParser
    {
        private readonly string _query;
        private readonly Dictionary<string, string> _map;

        public QueryParser(string query)
        {
            _query = query;
            // A piece lacking '=', as in an empty query, or a repeated key throws.
            _map = _query.Split('&').ToDictionary(s => Uri.UnescapeDataString(s.Split('=')[0]), s => Uri.UnescapeDataString(s.Split(new[] { '=' }, 2)[1]));
        }

        public Dictionary<string, string> Pairs
        {
            get { return _map; }
        }
    }
}
