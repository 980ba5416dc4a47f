using System.Collections.Generic;
using Evtero.Scene.V2;

namespace ReelsEngine
{
    /// <summary>
    /// Fixed sounds handed in at construction. Stop sounds repeat when there are fewer than reels,
    /// and the anticipation sounds go by the reel's place in the anticipation.
    /// </summary>
    public class DefaultReelSoundModel : IReelSoundModel
    {
        private readonly SoundPlayerSceneObject[] _stopReel;
        private readonly SoundPlayerSceneObject _startSpin;
        private readonly SoundPlayerSceneObject _win;
        private readonly IList<SoundPlayerSceneObject> _anticipators;
        private readonly SoundPlayerSceneObject _speedUp;

        public DefaultReelSoundModel(SoundPlayerSceneObject[] stopReel, SoundPlayerSceneObject startSpin, SoundPlayerSceneObject win,
            IList<SoundPlayerSceneObject> anticipators, SoundPlayerSceneObject speedUp)
        {
            _stopReel = stopReel;
            _startSpin = startSpin;
            _win = win;
            _anticipators = anticipators;
            _speedUp = speedUp;
        }

        public virtual SoundPlayerSceneObject[] GetStopReelSounds()
        {
            return _stopReel;
        }

        public virtual SoundPlayerSceneObject GetStopReelSound(int reel)
        {
            return _stopReel.Length == 0 ? null : _stopReel[reel % _stopReel.Length];
        }

        public virtual SoundPlayerSceneObject GetStartSpinSound()
        {
            return _startSpin;
        }

        public virtual SoundPlayerSceneObject GetWinSound()
        {
            return _win;
        }

        public virtual SoundPlayerSceneObject GetAnticipatorSound(int reel = 0, int anticipator = 0)
        {
            return reel >= 0 && reel < _anticipators.Count ? _anticipators[reel] : null;
        }

        public virtual SoundPlayerSceneObject GetReelAccelerationSound()
        {
            return _speedUp;
        }
    }
}
