/*
 * Loads an image from a PVR stream into unmanaged memory, with one block per mipmap level. The
 * constructor reads the fixed header, maps its pixel-format code to a SurfaceFormat, validates the
 * sizes, skips the metadata and checks that the stream holds enough bytes. It then reads each
 * level and, when a conversion table names a supported target, converts that level and records the
 * new format. The header stays in a field because PremultipliedAlpha reads its flags later, and
 * Dispose frees every level block.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Evtero.Graphics;
using Evtero.Utils;

namespace Evtero.Images
{
    /// <summary>
    /// Pvr形式の画像を扱います。
    /// </summary>
    public sealed class PvrImage : Image
    {
        private PvrHeader _header;
        private readonly SurfaceFormat _format;
        private readonly MipmapArray _mipmapArray;

        // declares pvr pixel format.
        private const ulong PremultipliedAlphaMask = 2;
        /// <summary>
        /// Covers the upper 32 bits of the combined pixel-format value. When any of them are set,
        /// the value is a per-channel layout code; otherwise it is a PvrPixelFormat enum value.
        /// </summary>
        private const ulong FormatMask = 0xffffffff00000000;

        private const ulong Rgba8888 = 0x0808080861626772;
        private const ulong Bgra8888 = 0x0808080861726762;
        private const ulong Rgb888 = 0x0008080800626772;
        private const ulong Rgba4444 = 0x0404040461626772;
        private const ulong Argb4444 = 0x0404040462677261;
        private const ulong Rgb565 = 0x0005060500626772;
        private const ulong Rgba5551 = 0x0105050561626772;
        private const ulong Argb1555 = 0x0505050162677261;
        private const ulong A8 = 0x0000000800000061;
        private const ulong L8 = 0x000000080000006C;

        public static Image CreateImage(Stream st, ImageOption option, ImageConversionTable conversionTable)
        {
            return new PvrImage(st, option, conversionTable);
        }

        public PvrImage(Stream st, ImageOption option, ImageConversionTable conversionTable)
        {
            _header = ReadHeader(st);
            _format = ParseFormat();

            // Width and height must fit in an int for the casts below. The level count may not
            // exceed what halving the larger side down to 1 allows.
            if (_header.width > int.MaxValue || _header.height > int.MaxValue ||
                _header.mipmap_count > MaxLevelCount(_header.width, _header.height))
            {
                throw new InvalidDataException("Invalid PVR header");
            }

            // The metadata is not used; it is read past so that the stream sits at the first
            // level's pixels.
            if (_header.metadata_size > 0)
            {
                SkipBytes(st, _header.metadata_size);
            }

            // load mipmap descriptions
            var descriptions = LevelDescription.Make(_format, (int) _header.width, (int) _header.height,
                (int) _header.mipmap_count);

            long totalSize = 0;
            foreach (var d in descriptions)
            {
                // checked makes an overflowing total throw OverflowException instead of wrapping
                // around.
                totalSize = checked(totalSize + (long) d.Pitch*d.Height);
            }
            // Only a seekable stream can report its remaining length, so truncation is not
            // detected here for other streams.
            if (st.CanSeek && totalSize > st.Length - st.Position)
            {
                throw new InvalidDataException("PVR image data is truncated");
            }

            // Kept as the file's own format because _format is updated on conversion. Every level
            // must look up its conversion from this original format, not from the first level's
            // result.
            var sourceFormat = _format;

            // load bitmap
            var iptrs = new IntPtr[descriptions.Length];
            for (var i = 0; i < descriptions.Length; i++)
            {
                // alloc level video memory
                var desc = descriptions[i];
                var size = checked(desc.Pitch*desc.Height);
                // AllocHGlobal memory is not zeroed, and this image owns it until Dispose.
                var dvmem = Marshal.AllocHGlobal(size);

                // load images
                st.Read(dvmem, size, 0, size);

                if (conversionTable != null)
                {
                    var toFormat = conversionTable.ToOutFormat(sourceFormat);
                    var convert = ImageConversionTable.GetConversionFunction(sourceFormat, toFormat);

                    if (convert != null)
                    {
                        _format = toFormat;
                        var conv = convert(dvmem, desc.Width, desc.Height);
                        // IntPtr.Zero means the routine converted in place, so the original block
                        // is kept. Any other value replaces the block, and the old one is freed.
                        if (conv != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(dvmem);
                            dvmem = conv;
                        }
                    }
                }

                iptrs[i] = dvmem;
            }

            _mipmapArray = new MipmapArray(descriptions, iptrs);
        }

        /// <summary>
        /// Counts levels by halving the larger side until it reaches 1. For 256 by 128, d runs 256,
        /// 128, down to 2, which adds 8 to the starting 1 and gives 9.
        /// </summary>
        private static long MaxLevelCount(long width, long height)
        {
            var levels = 1L;
            for (var d = Math.Max(width, height); d > 1; d >>= 1)
            {
                levels++;
            }
            return levels;
        }

        private static void SkipBytes(Stream st, long count)
        {
            // Reads in chunks of at most 4096 bytes. The loop stops early if the stream ends, and
            // any remainder is left unskipped.
            var buffer = new byte[Math.Min(count, 4096L)];
            while (count > 0)
            {
                var read = st.Read(buffer, 0, (int) Math.Min(count, buffer.Length));
                if (read <= 0)
                {
                    break;
                }
                count -= read;
            }
        }

        /// <summary>
        /// Reads a header from the current position, which advances the stream, and compares its
        /// version field with the expected constant. It does not rewind first.
        /// </summary>
        public static bool IsCompatible(Stream st)
        {
            return ReadHeader(st).version == 0x03525650;
        }

        public override bool PremultipliedAlpha
        {
            get { return (_header.flags & PremultipliedAlphaMask) != 0; }
        }

        public override SurfaceFormat GetFormat()
        {
            return _format;
        }

        public override int GetWidth()
        {
            return _mipmapArray.Descriptions[0].Width;
        }

        public override int GetHeight()
        {
            return _mipmapArray.Descriptions[0].Height;
        }

        public override IntPtr GetData()
        {
            return _mipmapArray.Data[0];
        }

        public override MipmapArray MipmapArray { get { return _mipmapArray; } }

        private SurfaceFormat ParseFormat()
        {
            // A code that neither switch matches leaves Rgb888.
            var format = SurfaceFormat.Rgb888;
            // pixels_format2 supplies the upper 32 bits and pixels_format the lower 32.
            var pixelFormat = ((ulong) _header.pixels_format2 << 32) | _header.pixels_format;

            if ((pixelFormat & FormatMask) != 0)
            {
                switch (pixelFormat)
                {
                    case Rgb888:
                        format = SurfaceFormat.Rgb888;
                        break;
                    case Rgba8888:
                        format = SurfaceFormat.Rgba8888;
                        break;
                    case Bgra8888:
                        format = SurfaceFormat.Bgra8888;
                        break;
                    case Rgb565:
                        format = SurfaceFormat.Rgb565;
                        break;
                    case Rgba4444:
                        format = SurfaceFormat.Rgba4444;
                        break;
                    case Argb4444:
                        format = SurfaceFormat.Argb4444;
                        break;
                    case Rgba5551:
                        format = SurfaceFormat.Rgba5551;
                        break;
                    case Argb1555:
                        format = SurfaceFormat.Argb1555;
                        break;
                    case A8:
                        format = SurfaceFormat.Alpha;
                        break;
                    case L8:
                        format = SurfaceFormat.Luminance;
                        break;
                }
            }
            else
            {
                switch ((PvrPixelFormat) pixelFormat)
                {
                    case PvrPixelFormat.RgbPvrtc2:
                        format = SurfaceFormat.RgbPvrtc2;
                        break;
                    case PvrPixelFormat.RgbaPvrtc2:
                        format = SurfaceFormat.RgbaPvrtc2;
                        break;
                    case PvrPixelFormat.RgbPvrtc4:
                        format = SurfaceFormat.RgbPvrtc4;
                        break;
                    case PvrPixelFormat.RgbaPvrtc4:
                        format = SurfaceFormat.RgbaPvrtc4;
                        break;
                }
            }
            return format;
        }

        private static unsafe PvrHeader ReadHeader(Stream st)
        {
            // Reads exactly the struct's marshalled size and reinterprets the bytes as a PvrHeader
            // in place, so the struct layout must match the file's header byte for byte.
            var dataSize = Marshal.SizeOf(typeof (PvrHeader));
            var data = new byte[dataSize];
            st.Read(data, 0, data.Length);
            fixed (byte* p = &data[0])
            {
                return *(PvrHeader*) p;
            }
        }

        protected override void Dispose(bool disposing)
        {
            for (int i = 0; i < _mipmapArray.Data.Length; i++)
            {
                Marshal.FreeHGlobal(_mipmapArray.Data[i]);
            }
            base.Dispose(disposing);
        }
    }
}
