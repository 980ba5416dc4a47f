/*
 * Represents one file in a zip archive as described by its central directory record. Opening an
 * entry reads the local file header and wraps the archive stream in a window over the compressed
 * data. The archive's strategy then picks a decoder for the compression method. Testing reads the
 * same header and checks it against the central record.
 */
using System.IO;

namespace Evtero.Zip
{
    public abstract class ZipArchiveEntry
    {
        /// <summary>
        /// True only when the host system is 0 or Windows NT and every bit in the mask is set in
        /// the external attributes.
        /// </summary>
        protected bool HasDosAttributes(int attributes)
        {
            return (CentralDirEntry.HostSystem == 0 || CentralDirEntry.HostSystem == HostSystem.WindowsNT) && ((CentralDirEntry.ExternalAttr & attributes) == attributes);
        }

        private const int DirectoryAttribute = 0x10;

        public abstract Stream OpenStream();

        public abstract bool TestEntry();

        internal readonly CentralDirEntry CentralDirEntry;

        internal LocalFileHeader Header;
        
        internal ZipArchiveEntry(CentralDirEntry entry)
        {
            CentralDirEntry = entry;
        }

        public string Name
        {
            get { return CentralDirEntry.FileName; }
        }

        /// <summary>
        /// A name ending in a slash or backslash, or the DOS directory bit 0x10, marks a directory.
        /// </summary>
        public bool IsDirectory
        {
            get
            {
                int nameLength = Name.Length;
                bool isDirectory = (nameLength > 0 && ((Name[nameLength - 1] == '/') || (Name[nameLength - 1] == '\\'))) || HasDosAttributes(DirectoryAttribute);
                return isDirectory;
            }
        }

    }

    internal class ZipArchiveEntry<T> : ZipArchiveEntry where T : IZipStrategy, new()
    {
        internal ZipArchiveEntry(ZipArchive<T> archive, CentralDirEntry entry)
            : base(entry)
        {
            _archive = archive;
            _hasHeader = false;
        }

        public ZipArchive<T> Archive
        {
            get { return _archive; }
        }

        /// <summary>
        /// Data starts after any bytes before the zip, the local header offset and the header's own
        /// size. For example, 0 + 1000 + 46 puts it at 1046, and the window spans CompressedSize
        /// bytes from there.
        /// </summary>
        public override Stream OpenStream()
        {
            ReadHeader();
            var offset = _archive.OffsetBeforZipfile + CentralDirEntry.OffsetOfLocalHeader + Header.SizeOf;
            var boundedStream = new Utils.BoundedInputStream(_archive.BaseStream, offset, CentralDirEntry.CompressedSize);
            var decodedStream = _archive.ZipStrategy.GetDecodedStream(boundedStream, CentralDirEntry.CompressionMethod);
            return decodedStream;
        }

        /// <summary>
        /// The header is read first because the check compares it with the central record.
        /// </summary>
        public override bool TestEntry()
        {
            ReadHeader();
            IZipEntryTest test = _archive.ZipStrategy.GetEntryTest();
            return test.CheckEntry(this);
        }

        /// <summary>
        /// Reads the local header from the archive's base stream at the prefix plus the local
        /// header offset, and disposes the zip reader afterwards.
        /// </summary>
        protected void ReadHeader()
        {
            if (!_hasHeader)
            {
                using (var zipReader = _archive.ZipStrategy.GetZipReader(_archive.BaseStream))
                    Header = zipReader.ReadFileHeader(_archive.OffsetBeforZipfile + CentralDirEntry.OffsetOfLocalHeader);
            }
        }

        private readonly bool _hasHeader;
        private readonly ZipArchive<T> _archive;

    }

    internal class ZipEntryTest : IZipEntryTest
    {
        /// <summary>
        /// Passes only when both signatures match their expected values and every listed field in
        /// the local header equals the central directory copy.
        /// </summary>
        public bool CheckEntry(ZipArchiveEntry entry)
        {
            CentralDirEntry cf = entry.CentralDirEntry;
            LocalFileHeader lh = entry.Header;
            return cf.ReadedSignature == CentralDirEntry.Signature
                   && lh.ReadedSignature == LocalFileHeader.Signature
                   && lh.VersionNeeded == cf.VersionNeeded
                   && lh.Flag == cf.Flag
                   && lh.CompressionMethod == cf.CompressionMethod
                   && lh.DosTime == cf.DosTime
                   && lh.Crc == cf.Crc
                   && lh.CompressedSize == cf.CompressedSize
                   && lh.UncompressedSize == cf.UncompressedSize
                   && lh.FileNameLength == cf.FileNameLength;
        }
    }
}
