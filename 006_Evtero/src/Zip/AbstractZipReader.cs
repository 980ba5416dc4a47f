/*
 * Parses the ZIP structures needed to index an archive. These are the end-of-central-directory
 * record, found by scanning backwards from the stream end, the central directory entries and the
 * local file headers. AbstractZipReader holds the shared stream and the search; FastZipReader
 * reads only the fields indexing needs, while PedanticZipReader reads every field, including extra
 * fields and comments. Each read runs under a lock on the base stream, because seeking and reading
 * move its shared position. The two strategies pick a reader and map an entry's compression method
 * to a decoding stream.
 */
using System;
using System.IO;
using System.Text;
using Evtero.Zlib;

namespace Evtero.Zip
{
    public abstract class AbstractZipReader : Disposable
    {
        #region ZipEntryOffsets enum

        /// <summary>
        /// Byte offsets of fields within a local file header, counted from its signature;
        /// FastZipReader uses the file name length offset to jump straight to the two length
        /// fields.
        /// </summary>
        protected enum ZipEntryOffsets
        {
            CompressionMethodOffset = 8,
            CrcOffset = 14,
            CompressedOffset = 18,
            UncompressedOffset = 22,
            FilenameLengthOffset = 26,
            ExtrafieldLengthOffset = 28
        }

        #endregion

        /// <summary>
        /// Largest comment an end record can carry, since its length is a 16-bit field; it bounds
        /// how far back the signature search goes.
        /// </summary>
        private const int MaxVariableData = 65535;

        private readonly bool _leaveOpen;

        /// <summary>
        /// Wraps BaseStream, so each read through it advances BaseStream's shared position.
        /// </summary>
        protected readonly BinaryReader BinReader;
        protected readonly Stream BaseStream;

        protected AbstractZipReader(Stream input, bool leaveOpen)
        {
            BaseStream = input;
            _leaveOpen = leaveOpen;
            BinReader = new BinaryReader(BaseStream, Encoding.UTF8);
        }

        /// <summary>
        /// Returns the stream position of the end-of-central-directory signature, or -1 if none
        /// lies within the last 22 + 65535 bytes. It first probes where a comment-free record would
        /// start, then steps back one byte at a time. Example: in a 1000-byte stream with no
        /// comment the first probe at 978 matches and 978 is returned; with a 10-byte comment the
        /// match comes on the eleventh probe, at 968. Callers hold the lock on BaseStream.
        /// </summary>
        protected long FindCentralDir()
        {
            long currentPosition = BaseStream.Seek(0, SeekOrigin.End);
            long offsetEndRecord = currentPosition - EndOfCentralDir.BaseSize;
            // Clamped at zero so the search never goes before the stream start; a stream shorter
            // than 22 bytes gives a negative start and returns -1 at once.
            long offsetMin = Math.Max(offsetEndRecord - MaxVariableData, 0);
            do
            {
                if (offsetEndRecord < offsetMin)
                {
                    return -1;
                }
                // Post-decrement: the read below uses the probed position while the counter
                // already points one byte earlier, which the pre-increment on return undoes.
                BaseStream.Seek(offsetEndRecord--, SeekOrigin.Begin);
            } while (BinReader.ReadInt32() != EndOfCentralDir.Signature);
            return ++offsetEndRecord;
        }

        internal abstract EndOfCentralDir ReadEndOfCentralDir();

        internal abstract CentralDirEntry ReadCentralDirEntry(long entryOffset);

        internal abstract LocalFileHeader ReadFileHeader(long fileOffset);

        /// <summary>
        /// Closes the base stream only when this reader owns it. The readers made by the strategies
        /// default to leaving it open, so disposing them keeps the archive's stream usable.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !_leaveOpen)
            {
                lock (BaseStream)
                {
                    BaseStream.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Central directory file header; BaseSize is its 46-byte fixed part, which comes before the
    /// variable file name, extra field and comment.
    /// </summary>
    internal class CentralDirEntry
    {
        public static int Signature
        {
            get { return 0x02014b50; }
        }

        public static int BaseSize
        {
            get { return 46; }
        }

        public int ReadedSignature { get; set; }
        public int Version { get; set; }
        public int VersionNeeded { get; set; }
        public int Flag { get; set; }
        public CompressionMethod CompressionMethod { get; set; }
        public int DosTime { get; set; }
        public int Crc { get; set; }
        public int CompressedSize { get; set; }
        public int UncompressedSize { get; set; }
        public int FileNameLength { get; set; }
        public int ExtraFieldLength { get; set; }
        public int CommentLength { get; set; }
        public int DiscStartNum { get; set; }
        public int InternalAttr { get; set; }
        public int ExternalAttr { get; set; }
        public int OffsetOfLocalHeader { get; set; }
        public string FileName { get; set; }
        public byte[] ExtraField { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Upper byte of the version-made-by field. Version is read as a signed 16-bit value, so
        /// the mask strips sign extension: 0x0314 gives 0x03, and a stored 0x8314, read as
        /// negative, still gives 0x83.
        /// </summary>
        public HostSystem HostSystem
        {
            get { return (HostSystem)((Version >> 8) & 0xff); }
        }

        /// <summary>
        /// Full on-disk length of the entry, used to step to the next one: 46 plus an 8-byte name,
        /// no extra field and no comment gives 54.
        /// </summary>
        public int SizeOf
        {
            get { return BaseSize + FileNameLength + ExtraFieldLength + CommentLength; }
        }
    }

    internal class EndOfCentralDir
    {
        public static int Signature
        {
            get { return 0x06054b50; }
        }

        public static int BaseSize
        {
            get { return 22; }
        }
        public int NumOfThisDisc { get; set; }
        public int StartCentralDirDisc { get; set; }
        public int EntriesOnThisDisc { get; set; }
        public int EntriesInCentralDir { get; set; }
        public int SizeOfCentralDir { get; set; }
        public int OffsetOfCentralDir { get; set; }
        /// <summary>
        /// Stream position where the record's signature was found, not a field of the record;
        /// ZipArchive uses it to work out any prefix before the archive.
        /// </summary>
        public long OffsetOfFile { get; set; }
        public int CommentLength { get; set; }
        public string Comment { get; set; }

        public int SizeOf
        {
            get { return BaseSize + CommentLength; }
        }
    }

    /// <summary>
    /// Reads only what indexing needs: the end record's count and directory location, and each
    /// entry's fixed fields and name.
    /// </summary>
    internal class FastZipReader : AbstractZipReader
    {
        public FastZipReader(Stream input, bool leaveOpen = true)
            : base(input, leaveOpen)
        {
        }

        /// <summary>
        /// Fills EntriesOnThisDisc, SizeOfCentralDir, OffsetOfCentralDir and CommentLength; the
        /// disc numbers, total entry count and comment keep their defaults.
        /// </summary>
        internal override EndOfCentralDir ReadEndOfCentralDir()
        {
            var zip64EOS = new EndOfCentralDir();

            lock (BaseStream)
            {
                long offsetOfFile = FindCentralDir();
                if (offsetOfFile == -1)
                {
                    throw new InvalidDataException("Could not found central dir");
                }
                zip64EOS.OffsetOfFile = offsetOfFile;
                // Eight bytes cover the 4-byte signature and the two 16-bit disc numbers.
                BaseStream.Seek(offsetOfFile + 8, SeekOrigin.Begin); //skip until EntriesOnThisDisc
                zip64EOS.EntriesOnThisDisc = BinReader.ReadUInt16();
                BaseStream.Seek(2, SeekOrigin.Current); // skipp EntriesInCentralDir
                zip64EOS.SizeOfCentralDir = BinReader.ReadInt32();
                zip64EOS.OffsetOfCentralDir = BinReader.ReadInt32();
                zip64EOS.CommentLength = BinReader.ReadUInt16();
            }

            return zip64EOS;
        }

        /// <summary>
        /// Reads the 46-byte fixed part and the file name, leaving the stream just past the name.
        /// The extra field and comment are not consumed, so the caller must step by SizeOf rather
        /// than rely on the current position.
        /// </summary>
        internal override CentralDirEntry ReadCentralDirEntry(long entryOffset)
        {
            var centralDirEntry = new CentralDirEntry();
            lock (BaseStream)
            {
                // The seek is skipped when the stream already sits at the entry, as happens when
                // the previous read ended exactly there.
                if (BaseStream.Position != entryOffset)
                {
                    BaseStream.Seek(entryOffset, SeekOrigin.Begin);
                }

                centralDirEntry.ReadedSignature = BinReader.ReadInt32();
                centralDirEntry.Version = BinReader.ReadInt16();
                centralDirEntry.VersionNeeded = BinReader.ReadInt16();
                centralDirEntry.Flag = BinReader.ReadInt16();
                centralDirEntry.CompressionMethod = (CompressionMethod) BinReader.ReadInt16();
                centralDirEntry.DosTime = BinReader.ReadInt32();
                centralDirEntry.Crc = BinReader.ReadInt32();
                centralDirEntry.CompressedSize = BinReader.ReadInt32();
                centralDirEntry.UncompressedSize = BinReader.ReadInt32();
                centralDirEntry.FileNameLength = BinReader.ReadUInt16();
                centralDirEntry.ExtraFieldLength = BinReader.ReadUInt16();
                centralDirEntry.CommentLength = BinReader.ReadUInt16();
                centralDirEntry.DiscStartNum = BinReader.ReadInt16();
                centralDirEntry.InternalAttr = BinReader.ReadInt16();
                centralDirEntry.ExternalAttr = BinReader.ReadInt32();
                centralDirEntry.OffsetOfLocalHeader = BinReader.ReadInt32();
                centralDirEntry.FileName = Encoding.UTF8.GetString(BinReader.ReadBytes(centralDirEntry.FileNameLength),0, centralDirEntry.FileNameLength);
            }
            return centralDirEntry;
        }

        /// <summary>
        /// Reads only the file name and extra field lengths, which with the 30-byte fixed part give
        /// LocalFileHeader.SizeOf; the signature and other fields stay unset.
        /// </summary>
        internal override LocalFileHeader ReadFileHeader(long fileOffset)
        {
            var localFileHeader = new LocalFileHeader();
            lock (BaseStream)
            {
                
                // Jumps 26 bytes past the header start, straight to the two length fields.
                BaseStream.Seek(fileOffset+ (long)ZipEntryOffsets.FilenameLengthOffset, SeekOrigin.Begin);

                localFileHeader.FileNameLength = BinReader.ReadUInt16();
                localFileHeader.ExtraFieldLength = BinReader.ReadUInt16();
            }
            return localFileHeader;
        }
    }

    /// <summary>
    /// Strategy for ZipArchive: builds a FastZipReader and decodes stored and deflated entries, but
    /// offers no entry test.
    /// </summary>
    public class FastZipStrategy : IZipStrategy
    {
        public AbstractZipReader GetZipReader(Stream input)
        {
            return new FastZipReader(input);
        }

        /// <summary>
        /// Store returns the given stream itself, so disposing the result disposes the input.
        /// Deflate wraps it in an InflateStream set for WindowBits.Deflate, whose Dispose leaves
        /// the input open. Any other method throws InvalidDataException.
        /// </summary>
        public Stream GetDecodedStream(Stream input, CompressionMethod method)
        {
            Stream decodedStream;

            switch (method)
            {
                case CompressionMethod.Store:
                    decodedStream = input;
                    break;
                case CompressionMethod.Deflate:
                    decodedStream = new InflateStream(input, WindowBits.Deflate);
                    break;
                default:
                    throw new InvalidDataException("Unsupported compression method");
            }
            return decodedStream;
        }

        /// <summary>
        /// Always throws NotImplementedException, so nothing that asks for an entry test can run
        /// with this strategy.
        /// </summary>
        public IZipEntryTest GetEntryTest()
        {
            throw new NotImplementedException("This archive not supported testing");
        }
    }

    /// <summary>
    /// Strategy that builds a PedanticZipReader and returns a ZipEntryTest, with the same decoding
    /// rules as FastZipStrategy.
    /// </summary>
    public class FullZipStrategy : IZipStrategy
    {
        public AbstractZipReader GetZipReader(Stream input)
        {
            return new PedanticZipReader(input);
        }

        public Stream GetDecodedStream(Stream input, CompressionMethod method)
        {
            Stream decodedStream;

            switch (method)
            {
                case CompressionMethod.Store:
                    decodedStream = input;
                    break;
                case CompressionMethod.Deflate:
                    decodedStream = new InflateStream(input, WindowBits.Deflate);
                    break;
                default:
                    throw new InvalidDataException("Unsupported compression method");
            }
            return decodedStream;
        }

        public IZipEntryTest GetEntryTest()
        {
            return new ZipEntryTest();
        }
    }

    /// <summary>
    /// Local file header in front of each entry's data; BaseSize is its 30-byte fixed part before
    /// the variable name and extra field.
    /// </summary>
    internal class LocalFileHeader
    {
        public static int Signature
        {
            get { return 0x04034b50; }
        }

        public static int BaseSize
        {
            get { return 30; }
        }

        public int ReadedSignature { get; set; }
        public int VersionNeeded { get; set; }
        public int Flag { get; set; }
        public CompressionMethod CompressionMethod { get; set; }
        public int DosTime { get; set; }
        public int Crc { get; set; }
        public int CompressedSize { get; set; }
        public int UncompressedSize { get; set; }
        public int FileNameLength { get; set; }
        public int ExtraFieldLength { get; set; }
        public string FileName { get; set; }
        public byte[] ExtraField { get; set; }

        /// <summary>
        /// Header length up to the entry data: 30 plus a 12-byte name and a 4-byte extra field
        /// gives 46.
        /// </summary>
        public int SizeOf
        {
            get { return BaseSize + FileNameLength + ExtraFieldLength; }
        }
    }

    /// <summary>
    /// Reads every field of each record, so the stream ends up just past whatever record was read.
    /// </summary>
    internal class PedanticZipReader : AbstractZipReader
    {
        public PedanticZipReader(Stream input, bool leaveOpen = true)
            : base(input, leaveOpen)
        {
        }

        internal override EndOfCentralDir ReadEndOfCentralDir()
        {
            var zip64EOS = new EndOfCentralDir();

            lock (BaseStream)
            {
                long offsetOfFile = FindCentralDir();
                if (offsetOfFile == -1)
                {
                    throw new InvalidDataException("Could not found central dir");
                }
                zip64EOS.OffsetOfFile = offsetOfFile;
                // Four bytes skip the signature, which FindCentralDir has already matched.
                BaseStream.Seek(offsetOfFile + 4, SeekOrigin.Begin); //skip until NumOfThisDisc
                zip64EOS.NumOfThisDisc = BinReader.ReadInt16();
                zip64EOS.StartCentralDirDisc = BinReader.ReadInt16();
                zip64EOS.EntriesOnThisDisc = BinReader.ReadUInt16();
                zip64EOS.EntriesInCentralDir = BinReader.ReadUInt16();
                zip64EOS.SizeOfCentralDir = BinReader.ReadInt32();
                zip64EOS.OffsetOfCentralDir = BinReader.ReadInt32();
                zip64EOS.CommentLength = BinReader.ReadUInt16();
                // The comment follows the fixed part and is decoded as UTF-8 using the length just
                // read.
                zip64EOS.Comment = Encoding.UTF8.GetString(BinReader.ReadBytes(zip64EOS.CommentLength), 0,
                    zip64EOS.CommentLength);
            }

            return zip64EOS;
        }

        /// <summary>
        /// Same layout as FastZipReader's entry read, but it also consumes the extra field and
        /// comment, so consecutive entries need no seek.
        /// </summary>
        internal override CentralDirEntry ReadCentralDirEntry(long entryOffset)
        {
            var centralDirEntry = new CentralDirEntry();
            lock (BaseStream)
            {
                if (BaseStream.Position != entryOffset)
                {
                    BaseStream.Seek(entryOffset, SeekOrigin.Begin);
                }

                centralDirEntry.ReadedSignature = BinReader.ReadInt32();
                centralDirEntry.Version = BinReader.ReadInt16();
                centralDirEntry.VersionNeeded = BinReader.ReadInt16();
                centralDirEntry.Flag = BinReader.ReadInt16();
                centralDirEntry.CompressionMethod = (CompressionMethod) BinReader.ReadInt16();
                centralDirEntry.DosTime = BinReader.ReadInt32();
                centralDirEntry.Crc = BinReader.ReadInt32();
                centralDirEntry.CompressedSize = BinReader.ReadInt32();
                centralDirEntry.UncompressedSize = BinReader.ReadInt32();
                centralDirEntry.FileNameLength = BinReader.ReadUInt16();
                centralDirEntry.ExtraFieldLength = BinReader.ReadUInt16();
                centralDirEntry.CommentLength = BinReader.ReadUInt16();
                centralDirEntry.DiscStartNum = BinReader.ReadInt16();
                centralDirEntry.InternalAttr = BinReader.ReadInt16();
                centralDirEntry.ExternalAttr = BinReader.ReadInt32();
                centralDirEntry.OffsetOfLocalHeader = BinReader.ReadInt32();
                centralDirEntry.FileName = Encoding.UTF8.GetString(BinReader.ReadBytes(centralDirEntry.FileNameLength),
                    0, centralDirEntry.FileNameLength);
                centralDirEntry.ExtraField = BinReader.ReadBytes(centralDirEntry.ExtraFieldLength);
                centralDirEntry.Comment = Encoding.UTF8.GetString(BinReader.ReadBytes(centralDirEntry.CommentLength), 0,
                    centralDirEntry.CommentLength);
            }
            return centralDirEntry;
        }

        /// <summary>
        /// Reads the whole local header from its signature on, leaving the stream at the start of
        /// the entry data.
        /// </summary>
        internal override LocalFileHeader ReadFileHeader(long fileOffset)
        {
            var localFileHeader = new LocalFileHeader();
            lock (BaseStream)
            {
                if (BaseStream.Position != fileOffset)
                {
                    BaseStream.Seek(fileOffset, SeekOrigin.Begin);
                }

                localFileHeader.ReadedSignature = BinReader.ReadInt32();
                localFileHeader.VersionNeeded = BinReader.ReadInt16();
                localFileHeader.Flag = BinReader.ReadInt16();
                localFileHeader.CompressionMethod = (CompressionMethod) BinReader.ReadInt16();
                localFileHeader.DosTime = BinReader.ReadInt32();
                localFileHeader.Crc = BinReader.ReadInt32();
                localFileHeader.CompressedSize = BinReader.ReadInt32();
                localFileHeader.UncompressedSize = BinReader.ReadInt32();
                localFileHeader.FileNameLength = BinReader.ReadUInt16();
                localFileHeader.ExtraFieldLength = BinReader.ReadUInt16();
                localFileHeader.FileName = Encoding.UTF8.GetString(BinReader.ReadBytes(localFileHeader.FileNameLength),
                    0, localFileHeader.FileNameLength);
                localFileHeader.ExtraField = BinReader.ReadBytes(localFileHeader.ExtraFieldLength);
            }
            return localFileHeader;
        }
    }

    /// <summary>
    /// Non-generic archive fixed to FastZipStrategy; throwIfCompressionMethodNotSupported keeps its
    /// default of true.
    /// </summary>
    public class ZipArchive : ZipArchive<FastZipStrategy>
    {
        public ZipArchive(Stream input, bool caseSensitive = true, bool leaveOpen = false) : base(input, caseSensitive, leaveOpen)
        {
        }
    }
}
