/*
 * Splits text by a regular expression. Because the default pattern wraps \r\n and whitespace runs
 * in a capture group, Regex.Split returns them as tokens alongside the words. Null text yields an
 * empty array.
 */
using System;
using System.Text.RegularExpressions;
using Evtero.Utils;

namespace Evtero.Text
{
    public class StringTokenizer
    {
        private readonly Regex _regex;

        public StringTokenizer()
            : this(@"(\r\n|\s+)")
        {
        }

        public StringTokenizer(string pattern)
        {
            _regex = new Regex(pattern, System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        public string[] Tokenize(string text)
        {
            if (text == null)
                return EmptyArray<string>.Instance;

            return _regex.Split(text);
        }
    }
}
