using System;
using System.Globalization;

namespace Evtero.Ext
{
    /// <summary>
    /// Numbers with thousands separated by commas, e.g. 1234567 gives "1,234,567".
    /// </summary>
    public static class TypeExtensions
    {
        public static string ToCommaSeparatedString(this double value)
        {
            return Math.Round(value).ToString("#,0", CultureInfo.InvariantCulture);
        }

        public static string ToCommaSeparatedString(this long value)
        {
            return value.ToString("#,0", CultureInfo.InvariantCulture);
        }

        public static string ToCommaSeparatedString(this int value)
        {
            return value.ToString("#,0", CultureInfo.InvariantCulture);
        }

        public static string ToCommaSeparatedString(this float value)
        {
            return ((double)value).ToCommaSeparatedString();
        }

        /// <summary>
        /// Keeps up to two decimals, e.g. 1234.5 gives "1,234.5".
        /// </summary>
        public static string ToCommaSeparatedStringWithFractional(this double value)
        {
            return value.ToString("#,0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Thousands as "K" with up to one decimal, e.g. 1500 gives "1.5K"; below 1000 the whole
        /// number.
        /// </summary>
        public static string ToShortcutK(this double value)
        {
            return Math.Abs(value) < 1000
                ? Math.Round(value).ToString("0", CultureInfo.InvariantCulture)
                : (value / 1000).ToString("#,0.#", CultureInfo.InvariantCulture) + "K";
        }

        public static void DisposeIfNotNull(this IDisposable disposable)
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Whole seconds since 1970-01-01 UTC.
        /// </summary>
        public static long ToUnixTime(this DateTime dateTime)
        {
            return new DateTimeOffset(dateTime).ToUnixTimeSeconds();
        }

        /// <summary>
        /// Whole milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static long ToUnixTimeTotalMilliseconds(this DateTime dateTime)
        {
            return new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
        }
    }
}
