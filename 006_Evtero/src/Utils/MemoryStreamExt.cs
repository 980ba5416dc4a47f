/*
 * Returns the stream's underlying array, which can be longer than Length.
 */
using System.IO;


namespace Evtero.Utils
{
    public static class MemoryStreamExt
    {
        public static byte[] GetByteArray(this MemoryStream stream)
        {
            return stream.GetBuffer();
        }
    }
}
