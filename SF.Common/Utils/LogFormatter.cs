using System.Text.RegularExpressions;

namespace SF.Common.Utils
{
    /// <summary>
    /// Log messages mark the parts that change from one occurrence to the next (durations, request
    /// numbers) as "&lt;?...?&gt;", so reports of the same error can be grouped.
    /// </summary>
    public static class LogFormatter
    {
        private static readonly Regex Marked = new Regex(@"<\?(.*?)\?>", RegexOptions.Singleline);

        /// <summary>
        /// The message as a reader should see it: the marks are dropped, their text kept.
        /// </summary>
        public static string Unescape(string message)
        {
            return message == null ? null : Marked.Replace(message, "$1");
        }

        /// <summary>
        /// The message without its changing parts.
        /// </summary>
        public static string Remove(string message)
        {
            return message == null ? null : Marked.Replace(message, string.Empty);
        }

        /// <summary>
        /// The message with each changing part replaced by "?", so it still shows where one was.
        /// </summary>
        public static string Escape(string message)
        {
            return message == null ? null : Marked.Replace(message, "?");
        }
    }
}
