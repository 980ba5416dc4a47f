/*
 * Adds a Matches string helper that reports whether a regex pattern occurs anywhere in the string,
 * ignoring case unless told otherwise.
 */
using System.Text.RegularExpressions;

namespace Communicator.Listener
{
    public static class Extention
    {
        /// <summary>
        /// The pattern is unanchored, so "Button_OK".Matches("ok") is true.
        /// </summary>
        public static bool Matches(this string s, string pattern, bool ignoreCase = true)
        {
            if (ignoreCase)
            {
                if (!Regex.IsMatch(s, pattern, RegexOptions.IgnoreCase)) return false;
            }
            else
            {
                if (!Regex.IsMatch(s, pattern)) return false;
            }

            return true;
        }
    }
}
