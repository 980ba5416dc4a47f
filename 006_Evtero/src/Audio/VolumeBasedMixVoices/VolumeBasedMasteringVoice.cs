/*
 * Mastering voice for volume-based mixing; its dispose and volume setter do nothing, so this type
 * applies no master volume.
 */
namespace Evtero.Audio.VolumeBasedMixVoices
{
    public class VolumeBasedMasteringVoice : MasteringVoice
    {
        public VolumeBasedMasteringVoice(IAudioDevice device) : base(device)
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
