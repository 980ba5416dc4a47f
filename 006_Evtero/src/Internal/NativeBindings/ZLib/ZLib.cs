/*
 * Wraps one zlib stream, kept in unmanaged memory, and exposes its compress and decompress calls.
 * A caller runs one init call, sets InBuffer, OutBuffer and both byte counts, then calls Deflate
 * or Inflate as often as needed, reading the counts back to see how much was consumed and
 * produced, and finishes with the matching End call. Every call passes the same stream block, so
 * zlib's internal state carries over from one call to the next. The finalizer releases only the
 * stream block itself.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Zlib;

namespace Evtero.Internal.NativeBindings.ZLib
{
    public class ZLib
    {
        private const string ZlibLibrary = "libzlib.so";
        private const string ZLibVersion = "1.2.8";

        // See: http://www.zlib.net/manual.html
        private const int Z_METHOD = 8;
        /// <summary>
        /// Together with a method of 8 (deflate) and a memory level of 8, these are zlib's usual
        /// defaults, which the two-argument DeflateInit passes to deflateInit2_.
        /// </summary>
        private const int Z_STRATEGY = 0;
        private const int Z_MEM_LEVEL = 8;

        /// <summary>
        /// zlib keeps the stream's address between calls, so the stream lives in native memory.
        /// </summary>
        private readonly unsafe ZStream* _stream = AllocStream();

        /// <summary>
        /// Hands out a reference into the native block, so each P/Invoke call reaches the stream at
        /// the same address rather than through a managed copy.
        /// </summary>
        private unsafe ref ZStream _zStream
        {
            get { return ref *_stream; }
        }

        private static unsafe ZStream* AllocStream()
        {
            // AllocHGlobal does not clear memory, so the stream is zeroed before any init call
            // reads its fields.
            var stream = (ZStream*)Marshal.AllocHGlobal(sizeof(ZStream));
            *stream = default(ZStream);
            return stream;
        }

        /// <summary>
        /// Only the native block is freed here; the caller must call DeflateEnd or InflateEnd first
        /// so zlib can release its own internal state.
        /// </summary>
        unsafe ~ZLib()
        {
            Marshal.FreeHGlobal((IntPtr)_stream);
        }

        [DllImport(ZlibLibrary, EntryPoint = "deflateInit_", CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnCode DeflateInit_(ref ZStream strm, CompressionLevel level, string version, int zstreamSize);

        [DllImport(ZlibLibrary, EntryPoint = "deflateInit2_", CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnCode DeflateInit2_(ref ZStream strm, CompressionLevel level, int method, WindowBits windowBits, int memLevel, int strategy, string version, int zstreamSize);

        [DllImport(ZlibLibrary, EntryPoint = "deflate", CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnCode Deflate(ref ZStream strm, FlushType flush);

        [DllImport(ZlibLibrary, EntryPoint = "deflateEnd", CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnCode DeflateEnd(ref ZStream strm);

        [DllImport(ZlibLibrary, EntryPoint = "inflateInit2_", CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnCode InflateInit2_(ref ZStream strm, WindowBits windowBits, [MarshalAs(UnmanagedType.LPStr)] string version, int zstreamSize);

        [DllImport(ZlibLibrary, EntryPoint = "inflate", CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnCode Inflate(ref ZStream strm, FlushType flush);

        [DllImport(ZlibLibrary, EntryPoint = "inflateEnd", CallingConvention = CallingConvention.Cdecl)]
        private static extern ReturnCode InflateEnd(ref ZStream strm);

        public ReturnCode DeflateInit(CompressionLevel level)
        {
            // The version string and the marshalled struct size let zlib check that it expects the
            // same stream layout; a mismatch returns an error code instead of initialising.
            return DeflateInit_(ref _zStream, level, ZLibVersion, Marshal.SizeOf(typeof (ZStream)));
        }

        public ReturnCode DeflateInit(CompressionLevel level, WindowBits windowBits)
        {
            return DeflateInit2_(ref _zStream, level, Z_METHOD, windowBits, Z_MEM_LEVEL, Z_STRATEGY, ZLibVersion,
                                 Marshal.SizeOf(typeof (ZStream)));
        }

        public ReturnCode Deflate(FlushType flush)
        {
            return Deflate(ref _zStream, flush);
        }

        public ReturnCode DeflateEnd()
        {
            return DeflateEnd(ref _zStream);
        }

        public ReturnCode InflateInit(WindowBits windowBits)
        {
            // The window bits value selects the window size and the stream header format that
            // Inflate will expect.
            return InflateInit2_(ref _zStream, windowBits, ZLibVersion, Marshal.SizeOf(typeof (ZStream)));
        }

        public ReturnCode Inflate(FlushType flush)
        {
            return Inflate(ref _zStream, flush);
        }

        public ReturnCode InflateEnd()
        {
            return InflateEnd(ref _zStream);
        }

        public IntPtr InBuffer
        {
            set { _zStream.next_in = value; }
        }

        public IntPtr OutBuffer
        {
            set { _zStream.next_out = value; }
        }

        public int OutAvailableBytes
        {
            // The count is stored unsigned, so the casts wrap: setting -1 stores 4294967295, and
            // reading a count above int.MaxValue gives a negative number.
            get{ return (int) _zStream.avail_out;}
            set { _zStream.avail_out = (UInt32) value; }
        }

        public int InAvailableBytes
        {
            get { return (int) _zStream.avail_in; }
            set { _zStream.avail_in = (UInt32) value; }
        }

        /// <summary>
        /// Turns a return code into a readable message, with every unlisted code falling through to
        /// "Unknown error".
        /// </summary>
        public static string GetErrorMessage(ReturnCode error)
        {
            switch (error)
            {
            case ReturnCode.Ok:
                return "No error";
            case ReturnCode.StreamEnd:
                return "End of stream reaced";
            case ReturnCode.NeedDict:
                return "A preset dictionary is needed";
            case ReturnCode.StreamError:
                return "Stream error";
            case ReturnCode.DataError:
                return "Data was corrupted";
            case ReturnCode.MemError:
                return "Out of memory";
            case ReturnCode.BufError:
                return "Not enough room in provided buffer";
            case ReturnCode.VersionError:
                return "Incompatible zlib library version";
            default:
                return "Unknown error";
            }
        }
    }
}
