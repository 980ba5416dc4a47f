using System.IO;
using System.Text;
using Evtero.Audio.Wav;
using Evtero.Media;
using Xunit;

namespace Game.Tests.Evtero
{
    public class WavTests
    {
        internal static MemoryStream Wave(short channels, int rate, short bits, byte[] pcm, bool withListChunk)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write(0);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16);
            w.Write((short)1);
            w.Write(channels);
            w.Write(rate);
            w.Write(rate * channels * bits / 8);
            w.Write((short)(channels * bits / 8));
            w.Write(bits);
            if (withListChunk)
            {
                w.Write(Encoding.ASCII.GetBytes("LIST"));
                w.Write(4);
                w.Write(Encoding.ASCII.GetBytes("INFO"));
            }
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(pcm.Length);
            w.Write(pcm);
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void PcmWaveDecodesToItsSamples()
        {
            var pcm = new byte[4410 * 4];
            for (var i = 0; i < pcm.Length; i++)
                pcm[i] = (byte)i;
            var stream = Wave(2, 44100, 16, pcm, true);

            using (var decoder = new DefaultAudioDecoderProvider(2048).GetAudioDecoder(stream))
            {
                Assert.IsType<WavAudioDecoder>(decoder);
                Assert.Equal(pcm.Length, decoder.PcmLength);
                Assert.Equal(0.1, decoder.Duration, 6);
                Assert.Equal(2, decoder.Format.Channels);
                Assert.Equal(16, decoder.Format.Bits);
                var read = new byte[pcm.Length + 100];
                Assert.Equal(pcm.Length, decoder.Read(read, 0, read.Length));
                Assert.Equal(pcm, read[..pcm.Length]);
            }
        }

        [Fact]
        public void PartialSampleFrameIsDroppedAndNonPcmIsRejected()
        {
            using (var decoder = new WavAudioDecoder(Wave(2, 8000, 16, new byte[10], false)))
                Assert.Equal(8, decoder.PcmLength);

            var stream = Wave(1, 8000, 8, new byte[4], false);
            stream.GetBuffer()[20] = 3;
            Assert.False(WavAudioDecoder.IsCompatible(stream));
        }

        [Fact]
        public void OddSizedChunkBeforeTheDataKeepsItsPadByte()
        {
            var plain = Wave(1, 8000, 8, new byte[800], false).ToArray();
            var stream = new MemoryStream();
            stream.Write(plain, 0, 36);
            stream.Write(Encoding.ASCII.GetBytes("junk"));
            stream.Write(new byte[] { 3, 0, 0, 0, 1, 2, 3, 0 });
            stream.Write(plain, 36, plain.Length - 36);
            stream.Position = 0;

            using (var decoder = new WavAudioDecoder(stream))
            {
                Assert.Equal(800, decoder.PcmLength);
                Assert.Equal(0.1, decoder.Duration, 6);
            }
        }
    }
}
