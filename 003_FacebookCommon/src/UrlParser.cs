/*
 * Extracts the parameter part of a URL that follows its first '?' or '#' and decodes it into pairs
 * the same way QueryParser does.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Common
{
    public class UrlParser
    {
        private readonly string _query;
        private readonly Dictionary<string, string> _map;

        public UrlParser(string url)
        {
            int indexOf = url.IndexOfAny(new char[] { '?', '#' });
            if (indexOf != -1)
            {
                // The part ends at the next '#' or at the end of the URL, so "cb?x=1#y=2" yields
                // "x=1" and "cb#y=2" yields "y=2".
                int endIndex = url.IndexOf("#", indexOf + 1);
                if (endIndex == -1)
                    endIndex = url.Length;

                _query = url.Substring(indexOf + 1, endIndex - indexOf - 1);
            }

            // Gives an empty map when the URL has neither '?' nor '#', since _query stays null; pairs need '='
            // as in QueryParser.
            _map = _query == null ? new Dictionary<string, string>() : _query.Split('&').ToDictionary(s => Uri.UnescapeDataString(s.Split('=')[0]), s => Uri.UnescapeDataString(s.Split(new[] { '=' }, 2)[1]));
        }

        public Dictionary<string, string> Pairs
        {
            get { return _map; }
        }
    }
}
