/*
 * Creates Bink video decoders, plain or synced to an audio submix voice, for streams that pass the
 * Bink format check, and returns null for anything else.
 */
namespace Evtero.Media
{
    using System.IO;

    using Evtero.Audio;
    using Evtero.Video;
    using Evtero.Video.Bink;

    public class DefaultVideoDecoderProvider : IVideoDecoderProvider
    {
        /// <summary>
        /// Created once in the constructor and handed to every audio-synced decoder this provider
        /// makes, so they all share it.
        /// </summary>
        private readonly BinkVideoDecoderThread _binkVideoDecoderThread;
        private readonly int _binkBufferSize;

        public DefaultVideoDecoderProvider(int binkBufferSize)
        {
            this._binkVideoDecoderThread = new BinkVideoDecoderThread(0, System.IntPtr.Zero);
            this._binkBufferSize = binkBufferSize;
        }

        public IVideoDecoder GetVideoDecoder(Stream stream)
        {
            if (this.IsBinkCompatible(stream))
            {
                stream.Seek(0, SeekOrigin.Begin);
                return BinkVideoDecoder.CreateVideoDecoder(stream, this._binkBufferSize);
            }

            return null;
        }

        public IAudioSyncedVideoDecoder GetAudioSyncedVideoDecoder(Stream stream, SubmixVoice voice)
        {
            if (this.IsBinkCompatible(stream))
            {
                stream.Seek(0, SeekOrigin.Begin);
                return BinkAudioSyncedVideoDecoder.CreateAudioSyncedVideoDecoder(
                    stream, this._binkBufferSize, this._binkVideoDecoderThread, voice);
            }

            return null;
        }

        /// <summary>
        /// Rewinds before probing; callers rewind again before creating a decoder because the probe
        /// consumes bytes.
        /// </summary>
        private bool IsBinkCompatible(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            return BinkVideoDecoderBase.IsCompatible(stream);
        }
    }
}
