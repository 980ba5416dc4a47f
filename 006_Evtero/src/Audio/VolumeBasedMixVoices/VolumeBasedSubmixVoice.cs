/*
 * Submix voice that pushes its Volume to attached source voices through the VolumeChanged event
 * rather than mixing audio. AddVoice subscribes and applies the current volume at once.
 * RemoveVoice unsubscribes and resets the source's submix factor to 1.
 */
namespace Evtero.Audio.VolumeBasedMixVoices
{
    public class VolumeBasedSubmixVoice : SubmixVoice
    {
        public VolumeBasedSubmixVoice(IAudioDevice device) : base(device)
        {
        }

        public void AddVoice(VolumeBasedSourceVoice voice)
        {
            VolumeChanged += voice.SetOutputVolume;
            voice.SetOutputVolume(Volume);
        }

        public void RemoveVoice(VolumeBasedSourceVoice voice)
        {
            VolumeChanged -= voice.SetOutputVolume;
            voice.SetOutputVolume(1);
        }

        public void RemoveDisposedVoice(VolumeBasedSourceVoice voice)
        {
            VolumeChanged -= voice.SetOutputVolume;
        }

        protected override void SetVolume(float volume)
        {
        }

        protected override void Dispose(bool disposing)
        {
        }
    }
}
