/*
 * Supplies the ZIP reader, a decoding stream for a compression method, and the entry test.
 */
using System.IO;

namespace Evtero.Zip
{
    public interface IZipStrategy
    {
        AbstractZipReader GetZipReader(Stream input);
        Stream GetDecodedStream(Stream input, CompressionMethod method);
        IZipEntryTest GetEntryTest();
    }
}
