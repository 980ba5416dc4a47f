/*
 * A reel sound model for this game that keeps the shared behaviour and only changes which win
 * sound plays at high win rates.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1008
{
    class AllAmericanClassicSoundModel : SOLMETORReelSoundModel
    {
        public AllAmericanClassicSoundModel(
            SoundPlayerSceneObject[] stopReel,
            SoundPlayerSceneObject startSpin,
            SoundPlayerSceneObject[] winSounds,
            IList<SoundPlayerSceneObject> anticipators,
            SoundPlayerSceneObject speedUp,
            SoundPlayerSceneObject bonusSound,
            IReelStateProvider reelStateProvider,
            IWinSoundConfig winSoundConfig) : 
            base (
                stopReel,
                startSpin,
                winSounds,
                anticipators,
                speedUp,
                bonusSound,
                reelStateProvider,
                winSoundConfig)
        {
        }

        public override SoundPlayerSceneObject GetWinSound()
        {
            // Below 5 the base choice applies; at 5 or more the last win sound is used, which is
            // the PatrioticBonusloop player when the model comes from
            // AllAmericanClassicReelSoundModelComponent.
            if (WinRate < 5)
                return base.GetWinSound();

            return WinSounds[WinSounds.Length - 1];
        }
    }
}
