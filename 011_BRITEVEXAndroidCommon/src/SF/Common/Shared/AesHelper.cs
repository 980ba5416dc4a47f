namespace SF.Common.Shared
{
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using Core;

    /// <summary>
    /// <para> Single file android aes helper. </para>
    /// </summary>
    public class AesHelper : IAesHelper
    {
        /// <summary>
        /// <para> Encryption specified in text key. Old method is used due to the wrong IV and padding. </para>
        /// </summary>
        /// <param name="text"> Text to encrypt. </param>
        /// <param name="key"> Key to use. </param>
        /// <returns> Encrypted result. </returns>
        public byte[] Encode(string text, sbyte[] key)
        {
            // Each sbyte keeps its bit pattern, so -1 becomes 255. The key must be 16, 24 or 32
            // bytes long or the Key setter throws.
            var oldKey = key.Select(x => (byte)x).ToArray();

            var aesManaged = new AesManaged
            {
                Key = oldKey,
                IV = new byte[16],
            };

            var input = Encoding.UTF8.GetBytes(text);

            // AesManaged defaults to CBC with PKCS7 padding, so the output is rounded up to the
            // next multiple of 16 bytes. For example, 5 input bytes give 16 and 16 give 32.
            var output = aesManaged.CreateEncryptor(aesManaged.Key, aesManaged.IV).TransformFinalBlock(input, 0, input.Length);

            return output;
        }
    }
}
