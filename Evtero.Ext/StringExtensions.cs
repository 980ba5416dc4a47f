using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtero.Ext
{
    public static class StringExtensions
    {
        public static string With(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>
        /// The text in pieces of the given length, the last one shorter when the length does not
        /// divide the text.
        /// </summary>
        public static IEnumerable<string> SplitBy(this string text, int length)
        {
            for (var i = 0; i < text.Length; i += length)
            {
                yield return text.Substring(i, Math.Min(length, text.Length - i));
            }
        }

        /// <summary>
        /// Reversed when it holds a Hebrew letter, since text is drawn left to right.
        /// </summary>
        public static string ReversIfHasHebrew(this string text)
        {
            if (!text.Any(c => c >= '\u05D0' && c <= '\u05EA'))
            {
                return text;
            }

            var chars = text.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }
    }
}
