/*
 * Returns a string's length, giving 0 for null instead of throwing.
 */
namespace Evtero.Utils {
    public static class StringExtension {
        public static int SafeLength(this string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                return text.Length;
            }
            return 0;
        }
    }
}
