/*
 * Picks win sounds for this slot. It passes all its sound players to SOLMETORReelSoundModel and
 * changes only which win sound plays. GetWinSound returns the bonus sound while IsStartFreeSpins
 * is set, and otherwise uses the base choice.
 */
namespace SOLMETOR.Slots.Game1011
{
    using System.Collections.Generic;
    using Areas.Machine.Components;
    using Areas.Machine.Reels;
    using Evtero.Scene.V2;

    public class SuperDoubleMisteryJewelsSoundModel : SOLMETORReelSoundModel
    {
        #region Constructors

        public SuperDoubleMisteryJewelsSoundModel(SoundPlayerSceneObject[] stopReel, SoundPlayerSceneObject startSpin, SoundPlayerSceneObject[] winSounds,
                                          IList<SoundPlayerSceneObject> anticipators, SoundPlayerSceneObject speedUp, SoundPlayerSceneObject bonusSound, IReelStateProvider reelStateProvider,
                                          IWinSoundConfig winSoundConfig)
            : base(stopReel, startSpin, winSounds, anticipators, speedUp, bonusSound, reelStateProvider, winSoundConfig)
        {
        }

        #endregion
        #region Overrides

        public override SoundPlayerSceneObject GetWinSound()
        {
            if (IsStartFreeSpins)
            {
                // BonusSound is the "icon_2" player that
                // SuperDoubleMisteryJewelsSoundModelComponent supplies.
                return BonusSound;
            }
            return base.GetWinSound();
        }
        #endregion
    }
}
