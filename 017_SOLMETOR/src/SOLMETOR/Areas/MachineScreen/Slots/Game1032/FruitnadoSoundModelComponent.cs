/*
 * Assembles and drives the sounds for game 1032. CreateSoundModel gathers reel-stop, spin, win,
 * anticipation, speed-up and bonus-intro sounds, partly from the sound scene and partly from the
 * root scene. It hands them to GetSoundModelInstance, which also looks up the bonus outro and
 * builds a FruitnadoSoundModel. That model picks a special win sound when free spins are awarded
 * with a high enough win rate, chooses anticipation sounds by index alone and has no bonus win
 * sound.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using Evtero;
using Evtero.Scene.V2;
using ReelsEngine;
using SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
    public class FruitnadoSoundModelComponent : ReelSoundModelComponent
    {
        protected override IReelSoundModel CreateSoundModel(SceneObject soundScene, string spinSoundName)
        {
            var reelStop = GetReelStopSounds(soundScene, GameEnvironment.ReelConfig.ReelCount, "reel_stop");
            var spinSound = GetSoundByName(soundScene, spinSoundName);
            var winSounds = GetWinSounds(soundScene, 5);

            var anticipator = GetAnticipatorSounds(GameEnvironment.RootScene);
            var speedUpSound = GetSpeedUpSound(soundScene);
            var bonusIntroSound = GetSoundByName(GameEnvironment.RootScene, "BonusIntro");

            return GetSoundModelInstance(reelStop, spinSound, winSounds, anticipator, speedUpSound, bonusIntroSound);
        }

        protected override SoundPlayerSceneObject[] GetAnticipatorSounds(SceneObject soundScene)
        {
            // There are always three entries, Anticipation0 to Anticipation2, and they are
            // searched in the root scene; the scene passed in is not used.
            var result = new SoundPlayerSceneObject[3];
            for (int i = 0; i < 3; i++)
            {
                result[i] = GetSoundByName(GameEnvironment.RootScene, string.Format("Anticipation{0}", i));
            }
            return result;
        }

        protected override IReelSoundModel GetSoundModelInstance(SoundPlayerSceneObject[] reelStop, SoundPlayerSceneObject spinSound, SoundPlayerSceneObject[] win, SoundPlayerSceneObject[] anticipatorsSound, SoundPlayerSceneObject soundWrap, SoundPlayerSceneObject bonus)
        {
            // The speed-up sound arrives here as soundWrap, and the bonus-intro sound arrives as
            // bonus.
            return new FruitnadoSoundModel(reelStop, spinSound, win, anticipatorsSound, soundWrap, bonus, _reelStateProvider, CreateWinSoundConfig(), GetSoundByName(GameEnvironment.RootScene, "BonusOutro"));
        }

        protected override SoundPlayerSceneObject[] GetWinSounds(SceneObject soundScene, int extraCount)
        {
            SoundPlayerSceneObject[] winSounds = base.GetWinSounds(soundScene, extraCount);
            // Grows the base array by one so that BonusHit0 lands at the last index, after every
            // base win sound.
            System.Array.Resize(ref winSounds, winSounds.Length + 1);
            winSounds[winSounds.Length - 1] = GetSoundByName(GameEnvironment.RootScene, "BonusHit0");
            return winSounds;
        }
    }

    public class FruitnadoSoundModel : SOLMETORReelSoundModel
    {
        private readonly IList<SoundPlayerSceneObject> _anticipators;
        private readonly SoundPlayerSceneObject _bonusOutroSound;

        public FruitnadoSoundModel(SoundPlayerSceneObject[] stopReel, SoundPlayerSceneObject startSpin, SoundPlayerSceneObject[] winSounds, IList<SoundPlayerSceneObject> anticipators, SoundPlayerSceneObject speedUp, SoundPlayerSceneObject bonusSound, IReelStateProvider reelStateProvider, IWinSoundConfig winSoundConfig, SoundPlayerSceneObject bonusOutroSound)
            : base(stopReel, startSpin, winSounds, anticipators, speedUp, bonusSound, reelStateProvider, winSoundConfig)
        {
            _anticipators = anticipators;
            _bonusOutroSound = bonusOutroSound;
        }

        public override SoundPlayerSceneObject GetWinSound()
        {
            //Play bonus sound if enough FS are win
            if (CurrentResponse != null && CurrentResponse.FreeSpins.Count > 0 && WinRate >= 8)
            {
                return WinSounds[5];
            }

            return base.GetWinSound();
        }

        public override SoundPlayerSceneObject GetAnticipatorSound(int reel, int anticipator)
        {
            // The reel number is ignored. The anticipator value indexes the list of three built by
            // the component, so it must be 0, 1 or 2.
            return _anticipators[anticipator];
        }

        public override SoundPlayerSceneObject GetBonusWinSound()
        {
            return null; //there is no bonus sound for fruitnado
        }

        public SoundPlayerSceneObject GetBonusOutroSound()
        {
            return _bonusOutroSound;
        }

        public SoundPlayerSceneObject GetBonusIntroSound()
        {
            // BonusSound is the BonusIntro sound that the component passed in as the bonus
            // argument.
            return BonusSound;
        }
    }
}
