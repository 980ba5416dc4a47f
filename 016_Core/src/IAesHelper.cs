/*
 * Encodes text to bytes using a key given as signed bytes.
 */
namespace Core
{
    public interface IAesHelper
    {
        byte[] Encode(string text, sbyte[] key);
    }
}
