/*
 * Plays, stops and checks streaming sounds found by id in one sounds scene object. Each call
 * searches the scene again with FindById.
 */
using Evtero;
using Evtero.Scene.V2;
using XLog;

namespace SOLMETOR.Areas.Machine.Components
{
    public class SoundPlayerHelper
    {
        private readonly SceneObject _sounds;

        public SoundPlayerHelper(SceneObject sounds)
        {
            _sounds = sounds;
        }

        public void PlaySound(string key)
        {
            var sound = _sounds.FindById<StreamingSceneObject>(key);
            if (sound != null)
            {
                // Stopping before playing makes a repeated request restart the sound.
                sound.Stop();
                sound.Play();
            }
            else
            {
                // A missing key is only logged at Info level, and the message does not include the
                // key.
                LogManager.Default.GetLogger("Sound player helper").Info("ClassicBottomPanelComponent.PlaySound(string key) -> Sound with key not found.");
            }
        }

        public void StopSound(string key)
        {
            var sound = _sounds.FindById<StreamingSceneObject>(key);
            // A missing key is ignored without logging.
            sound?.Stop();
        }

        public bool SoundExists(string key)
        {
            return _sounds.FindById<StreamingSceneObject>(key) != null;
        }
    }
}
