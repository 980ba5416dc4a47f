/*
 * Loads a package's section table into unmanaged memory. CheckFile validates the file header and
 * reads past it. The constructor then reads a section header and inflates or copies the section
 * data into Buffer. If the header check or the read fails, SectionsCount and BaseDataOffset keep
 * their zero defaults. Dispose releases Buffer.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Evtero.Utils;
using Evtero.Zlib;

namespace Evtero.Resource.Package
{
    public partial class PackageFile : Disposable
    {
        public const int SV3a = 0x61335653;

        public readonly long BaseDataOffset;
        public readonly uint SectionsCount;
        public readonly IntPtr Buffer;
        public readonly int Size;

        public unsafe PackageFile(Stream stream)
        {
            // CheckFile must run first because it advances the stream past the file header, which
            // leaves the stream at the section header read next.
            var fileHeaderSize = CheckFile(stream, SV3a, false);
            if (fileHeaderSize != 0)
            {
                var sectionHeaderBuffer = new byte[Marshal.SizeOf(typeof (SectionHeader))];
                stream.Read(sectionHeaderBuffer, 0, sectionHeaderBuffer.Length);
                fixed (byte* pSectionHeaderBuffer = &sectionHeaderBuffer[0])
                {
                    var pSectionHeader = (SectionHeader*) pSectionHeaderBuffer;
                    var readedSize = 0;
                    Size = (int) pSectionHeader->UncompressedSize;
                    if (Size > 0)
                    {
                        // Size bytes are allocated from the uncompressed length, and bit 0 of
                        // Flags then chooses between zlib inflation and a straight copy.
                        Buffer = Marshal.AllocHGlobal(Size);
                        // decompress data
                        if ((pSectionHeader->Flags & 1u) != 0)
                        {
                            using (var inflateStream = new InflateStream(stream, WindowBits.ZLib))
                            {
                                readedSize = inflateStream.Read(Buffer, Size, 0, Size);
                            }
                        }
                        else
                        {
                            readedSize = stream.Read(Buffer, Size, 0, Size);
                        }
                    }

                    // A short read leaves SectionsCount and BaseDataOffset at 0, while Size 0
                    // passes with readedSize 0. Example: a 12-byte file header, a 16-byte section
                    // header and SectionsSize 100 give BaseDataOffset 128.
                    if (readedSize == Size)
                    {
                        SectionsCount = pSectionHeader->SectionsCount;
                        BaseDataOffset = fileHeaderSize + sectionHeaderBuffer.Length + pSectionHeader->SectionsSize;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the FileHeader size when FourCC matches, the recorded Length equals the stream
        /// length and, if asked, the CRC32 agrees. Otherwise it returns 0, which the constructor
        /// treats as failure.
        /// </summary>
        public static unsafe int CheckFile(Stream stream, uint fourCc, bool checkCrc32)
        {
            var headerBuffer = new byte[Marshal.SizeOf(typeof (FileHeader))];
            stream.Read(headerBuffer, 0, headerBuffer.Length);
            fixed (byte* pHeaderBufer = &headerBuffer[0])
            {
                var pHeader = (FileHeader*) pHeaderBufer;
                if ((pHeader->FourCC == fourCc) &&
                    (pHeader->Length == stream.Length) &&
                    (!checkCrc32 || (stream.CalculateCrc32(4096) == pHeader->Crc32)))
                {
                    return headerBuffer.Length;
                }
            }
            return 0;
        }

        protected override void Dispose(bool disposing)
        {
            Marshal.FreeHGlobal(Buffer);
        }
    }
}
