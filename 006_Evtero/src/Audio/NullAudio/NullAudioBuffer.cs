/*
 * Audio buffer for the silent device. It stores no audio, only the byte count last passed to
 * SetDataInternal, which NullSourceVoice uses to time playback.
 */
namespace Evtero.Audio.NullAudio
{
    class NullAudioBuffer : AudioBuffer
    {
        private int _pcmDataSize;

        public NullAudioBuffer(int size)
            : base(size)
        {
        }

        public int PcmDataSize
        {
            get
            {
                return _pcmDataSize;
            }
        }

        protected override void SetDataInternal(PcmFormat format, byte[] data, int dataSize)
        {
            _pcmDataSize = dataSize;
        }
    }
}
