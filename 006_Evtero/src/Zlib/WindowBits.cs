/*
 * zlib windowBits values: -15 selects raw deflate, 15 zlib, 31 (15|16) gzip, and 47 (15|32)
 * detects zlib or gzip headers.
 */
namespace Evtero.Zlib
{
    public enum WindowBits
    {
        Deflate = -0x0F,
        ZLib = 0x0F,
        GZip = ZLib | 0x10,
        Both = ZLib | 0x20,
        GZipOrDeflate = Both,
    }
}
