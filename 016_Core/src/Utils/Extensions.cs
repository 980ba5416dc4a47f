/*
 * Doubles every brace so the text prints literally inside a format string.
 */
namespace Core.Utils
{
    public static class Extensions
    {
        public static string EscapeFormattingBraces(this string s) 
        {
            return s.Replace("{", "{{").Replace("}", "}}");
        }
    }
}
