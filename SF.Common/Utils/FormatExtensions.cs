using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SF.Common.Utils
{
    public static class FormatExtensions
    {
        private static readonly string[] Suffixes = { "", "K", "M", "B", "T" };

        /// <summary>
        /// While the number has more than the given digits in its whole part (with shortForm: more
        /// characters in all, suffix included), it is divided by a thousand and gets the next of
        /// K, M, B, T. The format defaults to grouped thousands, with two decimals when asked for.
        /// </summary>
        public static string ToShortenedString(this double value, int digits = 3, string format = null, bool shortForm = false, bool decimals = false)
        {
            format = format ?? (decimals ? "#,0.##" : "#,0");
            var suffix = 0;
            var text = value.ToString(format, CultureInfo.InvariantCulture);
            while (Length(text, shortForm) > digits && suffix < Suffixes.Length - 1)
            {
                value /= 1000;
                suffix++;
                text = value.ToString(format, CultureInfo.InvariantCulture) + Suffixes[suffix];
            }
            return text;
        }

        public static string ToShortenedString(this long value, int digits = 3, string format = null, bool shortForm = false, bool decimals = false)
        {
            return ((double)value).ToShortenedString(digits, format, shortForm, decimals);
        }

        public static string ToShortenedString(this int value, int digits = 3, string format = null, bool shortForm = false, bool decimals = false)
        {
            return ((double)value).ToShortenedString(digits, format, shortForm, decimals);
        }

        /// <summary>
        /// Seconds as minutes and seconds, e.g. 75 gives "01:15".
        /// </summary>
        public static string ToTimeShortString(this int seconds)
        {
            return TimeSpan.FromSeconds(seconds).ToString(@"mm\:ss", CultureInfo.InvariantCulture);
        }

        private static int Length(string text, bool shortForm)
        {
            if (shortForm)
            {
                return text.Length;
            }
            var point = text.IndexOf('.');
            return (point < 0 ? text : text.Substring(0, point)).Count(char.IsDigit);
        }

        public static string Fmt(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>
        /// The text's lines.
        /// </summary>
        public static IEnumerable<string> Break(this string text)
        {
            return text.Replace("\r\n", "\n").Split('\n');
        }

        /// <summary>
        /// Line breaks written as "\n" in config text, or as "\r\n", become plain newlines.
        /// </summary>
        public static string NormalizeMultiline(this string text)
        {
            return text.Replace("\\n", "\n").Replace("\r\n", "\n");
        }

        /// <summary>
        /// A space before each capital that follows a small letter or digit, e.g. "RoyalDiamond" gives "Royal Diamond".
        /// </summary>
        public static string SplitCamelCase(this string text)
        {
            return Regex.Replace(text, "(?<=[a-z0-9])(?=[A-Z])", " ");
        }

        /// <summary>
        /// One character per line.
        /// </summary>
        public static string ToVerticalString(this string text)
        {
            return string.Join("\n", text.Select(c => c.ToString()));
        }

        public static bool IsInsignificant(this double value, double epsilon = 1e-6)
        {
            return Math.Abs(value) < epsilon;
        }

        /// <summary>
        /// The ISO country code of the culture's region, empty for a culture without one.
        /// </summary>
        public static string GetTwoLetterCountryName(this CultureInfo culture)
        {
            try
            {
                return new RegionInfo(culture.Name).TwoLetterISORegionName;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }
    }

    public static class ActionExtensions
    {
        /// <summary>
        /// Runs the action when one is set.
        /// </summary>
        public static void Emit(this Action action)
        {
            action?.Invoke();
        }
    }
}
