/*
 * Audio device that produces no sound. It creates the Null voice and buffer types, reports
 * RenderingApi.Null in a new Info object on each read, and sets its mastering voice in the
 * constructor. Its source voices only wait out each buffer's playing time.
 */
namespace Evtero.Audio.NullAudio
{
    public class NullAudioDevice : AbstractAudioDevice
    {
        public NullAudioDevice()
        {
            MasteringVoice = new NullMasteringVoice(this);
        }


        public override AudioDeviceInfo Info
        {
            get { return new AudioDeviceInfo { RenderingApi = RenderingApi.Null }; }
        }

        protected override SourceVoice CreateSourceVoiceInternal(PcmFormat format)
        {
            return new NullSourceVoice(this, format);
        }

        public override SubmixVoice CreateSubmixVoice()
        {
            return new NullSubmixVoice(this);
        }

        public override AudioBuffer CreateAudioBuffer(int size)
        {
            return new NullAudioBuffer(size);
        }
    }
}
