/*
 * Plays named sounds from a scene container and tracks which ones are playing, along with the
 * finish handler attached to each, so they can be stopped one by one or all at once. StartSound
 * and StopSound keep both dictionaries keyed by the same names.
 */
using System.Collections.Generic;
using System.Linq;
using Evtero.Scene.V2;

namespace VDS.Areas.MachineScreen.Slots.Game1040.Bonus
{
    internal class BonusSoundsLogic
    {
        private readonly SceneObject _soundsContainer;
        private readonly Dictionary<string, SoundPlayerSceneObject> _playingSounds;
        private readonly Dictionary<string, System.Action> _endActions;

        public BonusSoundsLogic(SceneObject soundsContainer)
        {
            _soundsContainer = soundsContainer;
            _playingSounds = new Dictionary<string, SoundPlayerSceneObject>();
            _endActions = new Dictionary<string, System.Action>();
        }

        public bool StartSound(string soundName, bool looped = false, bool force = true, System.Action endAction = null)
        {
            if (_playingSounds.ContainsKey(soundName))
            {
                // Without force, a sound that is already playing is left alone and the call
                // returns false; with force, it is stopped and started again.
                if (!force)
                {
                    return false;
                }
                StopSound(soundName);
            }

            var sound = _soundsContainer.FindById<SoundPlayerSceneObject>(soundName);
            if (sound == null)
            {
                // A name missing from the container returns false; under force, the previous
                // instance has already been stopped by this point.
                return false;
            }
            if (endAction == null)
            {
                endAction = () => { };
            }
            if (!looped)
            {
                // For one-shot sounds, the finish handler also removes the entry, so a later
                // StartSound with the same name is not treated as still playing. Looped sounds
                // stay recorded until they are stopped.
                endAction += () => StopSound(soundName);
            }
            sound.Player.PlayingFinished += endAction;
            _endActions.Add(soundName, endAction);
            sound.Player.Looping = looped;
            sound.Player.Play();
            _playingSounds.Add(soundName, sound);
            return true;
        }

        public void StopSound(string soundName)
        {
            if (!_playingSounds.ContainsKey(soundName))
            {
                return;
            }
            var playingSound = _playingSounds[soundName];
            if (playingSound != null)
            {
                playingSound.Player.Stop();
                _playingSounds.Remove(soundName);
                var endAction = _endActions[soundName];
                if (endAction != null)
                {
                    playingSound.Player.PlayingFinished -= endAction;
                    _endActions.Remove(soundName);
                }
            }
        }

        public void StopAll()
        {
            // The keys are copied first because StopSound removes entries from the dictionary
            // being iterated.
            foreach (var soundName in _playingSounds.Keys.ToList())
            {
                StopSound(soundName);
            }
        }
    }
}
