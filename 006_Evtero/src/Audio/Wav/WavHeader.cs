/*
 * Plain holder for WAV header values: byte-array tags, 16- and 32-bit numbers, and a 64-bit
 * DataOffset. Copying the struct shares the byte arrays.
 */
namespace Evtero.Audio.Wav
{
    public struct WavHeader
    {
        public byte[] FileDescription;
        public uint FileSize;
        public byte[] WavDescription;
        public byte[] FormatDescription;
        public uint SectionSize;
        public ushort WaveType;
        public ushort Channels;
        public uint SamplePerSec;
        public uint BytesPerSec;
        public ushort BlockAlignment;
        public ushort BitsPerSample;
        public uint DataDescription;
        public uint DataSize;
        public long DataOffset;
    }
}
