/*
 * Reads uncompressed PCM from a WAV stream. ReadHeader parses the fixed header and format chunk,
 * then walks the following chunks to the data chunk, recording its size and start offset. The
 * constructor takes a stream reference and derives format, duration and a block-aligned PCM length
 * from that header. Read and Seek then act on the stream directly, with positions relative to the
 * data start and reads clipped at the PCM length.
 */
using System.IO;
using System.Text;
using Evtero.Utils;

namespace Evtero.Audio.Wav
{
    public class WavAudioDecoder : Disposable, IAudioDecoder
    {
        private const int PcmFormat = 1;
        /// <summary>
        /// Size of a format chunk without extension; any other size means a 16-bit extension-size
        /// field follows.
        /// </summary>
        private const int StandartFormatChunkSize = 16;
        private const uint DataHeader = 1635017060u;

        private static readonly byte[] WavIdentifier = { 0x57, 0x41, 0x56, 0x45 };

        private readonly Stream _stream;
        private readonly PcmFormat _format;
        private readonly long _pcmLength;
        private readonly double _duration;
        private readonly long _offset;

        
        public static bool IsCompatible(Stream st)
        {
            // Parses from the stream's current position and leaves the stream moved past the
            // header and chunk walk.
            var header = ReadHeader(st);
            bool isCompatible = header.WaveType == PcmFormat;
            for (int i = 0; i < 4; i++)
            {
                isCompatible = isCompatible && header.WavDescription[i] == WavIdentifier[i];
            }
            return isCompatible;
        }

        private static WavHeader ReadHeader(Stream st)
        {
            WavHeader header = new WavHeader();

            // BinaryReader reads little-endian values, matching the WAV field layout.
            BinaryReader binaryReader = new BinaryReader(st, Encoding.UTF8);
            header.FileDescription = binaryReader.ReadBytes(4);
            header.FileSize = binaryReader.ReadUInt32();

            header.WavDescription = binaryReader.ReadBytes(4);
            header.FormatDescription = binaryReader.ReadBytes(4);

            header.SectionSize = binaryReader.ReadUInt32();
            header.WaveType = binaryReader.ReadUInt16();
            header.Channels = binaryReader.ReadUInt16();
            header.SamplePerSec = binaryReader.ReadUInt32();
            header.BytesPerSec = binaryReader.ReadUInt32();
            header.BlockAlignment = binaryReader.ReadUInt16();
            header.BitsPerSample = binaryReader.ReadUInt16();

            uint size = 0;
            // For a longer format chunk, the extension size read here becomes the first skip in
            // the loop below, passing over the extension bytes.
            if (header.SectionSize != StandartFormatChunkSize)
            {
                size = (uint)binaryReader.ReadInt16();
            }

            // Each pass skips the previous chunk's body, then reads the next chunk's id and size,
            // stopping at the data chunk or at the end of the stream.
            while (st.Seek(size, SeekOrigin.Current) < st.Length)
            {
                uint descriptionName = binaryReader.ReadUInt32();
                size = binaryReader.ReadUInt32();
                if (descriptionName == DataHeader)
                {
                    header.DataDescription = descriptionName;
                    header.DataSize = size;
                    header.DataOffset = st.Position;
                    break;
                }
                // Chunk bodies of odd size are followed by a pad byte.
                size += size & 1u;
            }

            // If no data chunk was found, DataSize and DataOffset keep the values new WavHeader()
            // gave them.
            return header;
        }

        public WavAudioDecoder(Stream stream)
        {
            _stream = stream;
            _stream.AddReference();
            // The header is read from the current position, so the stream must be at the start of
            // the WAV data.
            var waveHeader = ReadHeader(stream);
            _offset = waveHeader.DataOffset;
            _format = new PcmFormat { Bits = waveHeader.BitsPerSample, Channels = waveHeader.Channels, SampleRate = (int)waveHeader.SamplePerSec };
            // Duration is data bytes divided by bytes per second: 176400 bytes of 16-bit stereo at
            // 44100 Hz gives 176400 / 176400 = 1 s.
            _duration = (double)waveHeader.DataSize / ((int)waveHeader.SamplePerSec * waveHeader.Channels * waveHeader.BitsPerSample / 8);
            // Rounded down to whole blocks: 1001 bytes with a block alignment of 4 give 1000.
            _pcmLength = waveHeader.DataSize - waveHeader.DataSize % waveHeader.BlockAlignment;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _stream.Release();
            }
        }

        public int Read(byte[] buffer, int offset, int length)
        {
            // Position within the PCM data. A read that would pass _pcmLength is shortened, so
            // with 100 bytes left, a 4096-byte request reads 100.
            long pcmPosition = _stream.Position - _offset;
            if (pcmPosition + length > _pcmLength)
            {
                length = (int)(_pcmLength - pcmPosition);
            }
            return _stream.Read(buffer, offset, length);
        }

        public bool CanSeek()
        {
            return _stream.CanSeek;
        }

        public long Seek(long offset)
        {
            // Offsets are relative to the data start, so 0 seeks to the first PCM byte.
            return _stream.Seek(offset + _offset, SeekOrigin.Begin);
        }

        public long PcmLength
        {
            get { return _pcmLength; }
        }

        public PcmFormat Format
        {
            get { return _format; }
        }

        public double Duration
        {
            get { return _duration; }
        }
    }
}
