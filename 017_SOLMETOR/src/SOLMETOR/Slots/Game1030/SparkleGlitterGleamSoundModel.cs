/*
 * A reel sound model for this slot that adds no behaviour of its own. The constructor forwards the
 * reel-stop, spin, win, anticipation, speed-up and bonus sounds, the reel state provider and the
 * win sound config unchanged to SOLMETORReelSoundModel.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.AudioPlayers;
using Evtero.Scene.V2;
using System.Collections.Generic;

namespace SOLMETOR.Slots.Game1030
{
    class SparkleGlitterGleamSoundModel : SOLMETORReelSoundModel
    {
        public SparkleGlitterGleamSoundModel(
            SoundPlayerSceneObject[] stopReel,
            SoundPlayerSceneObject startSpin,
            SoundPlayerSceneObject[] winSounds,
            IList<SoundPlayerSceneObject> anticipators,
            SoundPlayerSceneObject speedUp,
            SoundPlayerSceneObject bonusSound,
            IReelStateProvider reelStateProvider,
            IWinSoundConfig winSoundConfig)
            : base(stopReel, startSpin, winSounds, anticipators, speedUp, bonusSound, reelStateProvider, winSoundConfig)
        {
        }
    }
}
