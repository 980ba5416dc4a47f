/*
 * Builds this slot's sound model from the machine's sound scene. It gathers one stop sound per
 * reel from ReelConfig.ReelCount, the spin sound by the given name, five win sounds, the
 * anticipators, the speed-up sound and "icon_2" as the bonus sound.
 */
namespace SOLMETOR.Slots.Game1011
{
    using Areas.Machine.Components;
    using Evtero.Scene.V2;
    using ReelsEngine;

    public class SuperDoubleMisteryJewelsSoundModelComponent : ReelSoundModelComponent
    {
        #region Overrides

        protected override IReelSoundModel CreateSoundModel(SceneObject soundScene, string spinSoundName)
        {
            var stopReel = GetReelStopSounds(soundScene, GameEnvironment.ReelConfig.ReelCount, "reel_stop");
            var startSpin = GetSoundByName(soundScene, spinSoundName);
            var winSounds = GetWinSounds(soundScene, 5);
            var anticipators = GetAnticipatorSounds(soundScene);
            var speedUp = GetSpeedUpSound(soundScene);
            // This player becomes BonusSound, which the model plays instead of a win sound when
            // free spins start.
            var bonusSound = GetSoundByName(soundScene, "icon_2");

            return new SuperDoubleMisteryJewelsSoundModel(stopReel, startSpin, winSounds, anticipators, speedUp, bonusSound, _reelStateProvider,
                                                  CreateWinSoundConfig());
        }

        #endregion
    }
}
