/*
 * Provides a Latin-1 encoding: the platform's iso-8859-1 encoding when it is available, otherwise
 * a built-in fallback with one byte per char. The fallback maps each char up to U+00FF straight to
 * a byte and each byte back to the same char.
 */
using System;
using System.Text;

namespace Core.Http
{
    public class Latin1Encoding : Encoding
    {
        public static readonly Encoding Encoding;

        /// <summary>
        /// Highest char that fits in one byte (U+00FF).
        /// </summary>
        private const char MaxChar = 'ÿ';

        /// <summary>
        /// Byte written for chars above MaxChar; 63 is the ASCII '?'.
        /// </summary>
        private const byte Substitution = (byte)63;

        static Latin1Encoding()
        {
            try
            {
                // GetEncoding throws ArgumentException for an unsupported name, and that switches
                // to the fallback below.
                Encoding = Encoding.GetEncoding("iso-8859-1");
            }
            catch (ArgumentException)
            {
                Encoding = new Latin1Encoding();
            }
        }

        private Latin1Encoding()
        {
        }

        public override int GetByteCount(char[] chars, int index, int count)
        {
            // One byte per char, so counts equal lengths: e.g. 5 chars need 5 bytes.
            return count;
        }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            for (int i = 0; i < charCount; i++)
            {
                char chr = chars[charIndex + i];
                // E.g. 'é' (U+00E9) becomes 0xE9, while '€' (U+20AC) becomes 63.
                bytes[byteIndex + i] = chr > MaxChar ? Substitution : (byte)chr;
            }
            return charCount;
        }

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            return count;
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            for (int i = 0; i < byteCount; i++)
            {
                chars[charIndex + i] = (char)bytes[byteIndex + i];
            }
            return byteCount;
        }

        public override int GetMaxByteCount(int charCount)
        {
            return charCount;
        }

        public override int GetMaxCharCount(int byteCount)
        {
            return byteCount;
        }
    }
}
