/*
 * Picks an audio decoder by probing the stream for Ogg Vorbis first and then WAV, returning null
 * if neither matches.
 */
namespace Evtero.Media
{
    using System.IO;

    using Evtero.Audio;
    using Evtero.Audio.Ogg;
    using Evtero.Audio.Wav;

    public class DefaultAudioDecoderProvider : IAudioDecoderProvider
    {
        /// <summary>
        /// Passed unchanged to every Ogg Vorbis decoder this provider creates.
        /// </summary>
        private readonly int _oggIoSize;

        public DefaultAudioDecoderProvider(int oggIoSize)
        {
            this._oggIoSize = oggIoSize;
        }

        public IAudioDecoder GetAudioDecoder(Stream stream)
        {
            // The stream is rewound before each probe and again before decoding, since probing
            // reads from it; this needs a seekable stream.
            stream.Seek(0, SeekOrigin.Begin);
            if (OggVorbisDecoder.IsCompatible(stream))
            {
                stream.Seek(0, SeekOrigin.Begin);
                return OggVorbisDecoder.CreateOggVorbisDecoder(stream, this._oggIoSize);
            }

            stream.Seek(0, SeekOrigin.Begin);
            if (WavAudioDecoder.IsCompatible(stream))
            {
                stream.Seek(0, SeekOrigin.Begin);
                return new WavAudioDecoder(stream);
            }

            return null;
        }
    }
}
