/*
 * Keeps one submix voice per voice category, each created from the audio device. Four categories
 * get voices in the constructor, and RegisterCategory adds others on demand. Lookups and
 * registration lock the dictionary, and Dispose disposes every submix voice it holds.
 */
using System.Collections.Generic;

namespace Evtero.Audio
{
    public class SubmixVoiceManager : Disposable
    {
        private readonly Dictionary<VoiceCategory, SubmixVoice> _submixVoices;

        public readonly IAudioDevice AudioDevice;

        public SubmixVoiceManager(IAudioDevice device)
        {
            AudioDevice = device;
            _submixVoices = new Dictionary<VoiceCategory, SubmixVoice>(4);
            _submixVoices.Add(VoiceCategory.Music, AudioDevice.CreateSubmixVoice());
            _submixVoices.Add(VoiceCategory.Video, AudioDevice.CreateSubmixVoice());
            _submixVoices.Add(VoiceCategory.Effect, AudioDevice.CreateSubmixVoice());
            _submixVoices.Add(VoiceCategory.Voice, AudioDevice.CreateSubmixVoice());
        }

        public SubmixVoice GetVoice(VoiceCategory category)
        {
            SubmixVoice result;
            lock (_submixVoices)
            {
                // A category that was never registered yields null.
                _submixVoices.TryGetValue(category, out result);
            }
            return result;
        }

        public bool RegisterCategory(VoiceCategory category)
        {
            lock (_submixVoices)
            {
                // When the category already has a voice, the method returns false without creating
                // another.
                if (!_submixVoices.ContainsKey(category))
                {
                    _submixVoices.Add(category, AudioDevice.CreateSubmixVoice());
                    return true;
                }
            }
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (SubmixVoice voice in _submixVoices.Values)
                {
                    voice.Dispose();
                }
            }
        }
    }
}
