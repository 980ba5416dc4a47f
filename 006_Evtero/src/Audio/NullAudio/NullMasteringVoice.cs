/*
 * Mastering voice for the silent device; disposing it and setting its volume both do nothing.
 */
namespace Evtero.Audio.NullAudio
{
    public class NullMasteringVoice : MasteringVoice
    {
        public NullMasteringVoice(IAudioDevice device) : base(device)
        {
        }

        protected override void Dispose(bool disposing)
        {
        }

        protected override void SetVolume(float volume)
        {
        }
    }
}
