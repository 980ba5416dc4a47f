/*
 * Sound model type for this game. It passes stop, spin, win, anticipation, speed-up and bonus
 * sounds, the reel state provider and the win-sound config straight to SOLMETORReelSoundModel and
 * adds no behavior of its own.
 */
using Evtero.Scene.V2;
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Slots.Game1018 {
   
    internal class ElvisSoundModel : SOLMETORReelSoundModel
    {
        public ElvisSoundModel(SoundPlayerSceneObject[] stopReel, SoundPlayerSceneObject startSpin, SoundPlayerSceneObject[] winSounds, IList<SoundPlayerSceneObject> anticipators, SoundPlayerSceneObject speedUp, SoundPlayerSceneObject bonusSound, IReelStateProvider reelStateProvider, IWinSoundConfig winSoundConfig) : base(stopReel, startSpin, winSounds, anticipators, speedUp, bonusSound, reelStateProvider, winSoundConfig)
        {
           
        }
    }
}
