/*
 * Builds this game's reel sound model from named players in the sound scene, and extends the
 * win-sound list with a bonus loop so the model can pick it for high win rates.
 */
using System.Linq;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Infra;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1008
{
    class AllAmericanClassicReelSoundModelComponent : ReelSoundModelComponent
    {
        protected override IReelSoundModel CreateSoundModel(SceneObject soundScene, string spinSoundName)
        {
            var reelsStopSoundsFront = GetReelStopSounds(soundScene, GameEnvironment.ReelConfig.ReelCount, "reel_stop");
            var spinSound = GetSoundByName(soundScene, spinSoundName);
            var winSounds = GetWinSounds(soundScene, 5);
            var anticipators = GetAnticipatorSounds(soundScene);
            var speedUp = GetSpeedUpSound(soundScene);
            var bonusSound = GetSoundByName(soundScene, "icon_2");

            return new AllAmericanClassicSoundModel(reelsStopSoundsFront, spinSound, winSounds, anticipators, speedUp, bonusSound, _reelStateProvider, CreateWinSoundConfig());
        }

        protected override SoundPlayerSceneObject[] GetWinSounds(SceneObject soundScene, int extraCount)
        {
            var winSounds = base.GetWinSounds(soundScene, extraCount).ToList();
            // The bonus loop is looked up in the root scene, not the sound scene; appending it
            // puts it last, which is the entry AllAmericanClassicSoundModel reads once WinRate
            // reaches 5.
            var bonusSound = GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>("PatrioticBonusloop");
            winSounds.Add(bonusSound);
            return winSounds.ToArray();
        }
    }
}
