/*
 * ZIP compression method codes as stored in entry headers. Code 7 has no member, so casting 7
 * yields an unnamed value.
 */
namespace Evtero.Zip
{
    public enum CompressionMethod
    {
        Store = 0,
        Shrunk = 1,
        ReduceFactor1 = 2,
        ReduceFactor2 = 3,
        ReduceFactor3 = 4,
        ReduceFactor4 = 5,
        Implode = 6,
        Deflate = 8,
        Deflate64 = 9
    }
}
