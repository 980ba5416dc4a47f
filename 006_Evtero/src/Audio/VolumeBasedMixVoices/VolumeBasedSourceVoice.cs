/*
 * Source voice whose applied level is its own Volume times its submix voice's Volume, set through
 * SetVolumeToSource. Attaching to a VolumeBasedSubmixVoice subscribes to that submix's volume
 * changes, while detaching or disposing unsubscribes.
 */
namespace Evtero.Audio.VolumeBasedMixVoices
{
    public abstract class VolumeBasedSourceVoice : SourceVoice
    {
        protected abstract void SetVolumeToSource(float volume);

        protected VolumeBasedSourceVoice(IAudioDevice device, PcmFormat format) : base(device, format)
        {
        }

        /// <summary>
        /// Both voices are cast, so any output voice assigned here must be a
        /// VolumeBasedSubmixVoice.
        /// </summary>
        protected override void SetOutputVoice(SubmixVoice oldVoice, SubmixVoice newVoice)
        {
            if (oldVoice != null)
            {
                ((VolumeBasedSubmixVoice)oldVoice).RemoveVoice(this);
            }
            if (newVoice != null)
            {
                ((VolumeBasedSubmixVoice)newVoice).AddVoice(this);
            }
        }

        public void SetOutputVolume(float outputVolume)
        {
            SetVolumeToSource(outputVolume * Volume);
        }

        /// <summary>
        /// Without an output voice, the source's own volume is applied alone: 0.5 rather than 0.5 ×
        /// 0.8.
        /// </summary>
        protected override void SetVolume(float volume)
        {
            var submixVoice = (VolumeBasedSubmixVoice)OutputVoice;
            if (submixVoice != null)
            {
                SetVolumeToSource(volume * submixVoice.Volume);
            }
            else
            {
                SetVolumeToSource(volume);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                var submixVoice = (VolumeBasedSubmixVoice)OutputVoice;
                if (submixVoice != null)
                {
                    // RemoveDisposedVoice only unsubscribes. It skips the reset to a factor of 1
                    // that RemoveVoice would apply to a voice being torn down.
                    submixVoice.RemoveDisposedVoice(this);
                }
            }
            base.Dispose(disposing);
        }
    }
}
