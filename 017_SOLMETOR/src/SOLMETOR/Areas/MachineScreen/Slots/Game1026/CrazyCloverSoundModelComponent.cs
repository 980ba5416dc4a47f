/*
 * Builds this game's sound model from the sound scene and root scene, and supplies a model that
 * chooses win and anticipator sounds differently during respins. CreateSoundModel gathers the
 * sounds and hands them to GetSoundModelInstance, whose parameter order places them in the model.
 * The model refreshes its respin flag on each spin response from the reel state provider.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.StateMachine;

using System.Collections.Generic;

using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026
{
    internal class CrazyCloverSoundModelComponent : ReelSoundModelComponent
    {
        protected override IReelSoundModel CreateSoundModel(SceneObject soundScene, string spinSoundName)
        {
            // One reel stop sound is requested per reel, using ReelConfig.ReelCount.
            var reelStop = GetReelStopSounds(soundScene, GameEnvironment.ReelConfig.ReelCount, "reel_stop");
            var spin = GetSoundByName(soundScene, spinSoundName);
            var win = GetWinSounds(soundScene, 5);
            var bonus = new[] {
                GetSoundByName(GameEnvironment.RootScene, "BonusHit"),
                GetSoundByName(GameEnvironment.RootScene, "BonusTrigger"),
                GetSoundByName(GameEnvironment.RootScene, "BonusLoop"),
            };
            var antic = GetSoundByName(GameEnvironment.RootScene, "Anticipation");
            var intro = GetSoundByName(GameEnvironment.RootScene, "BonusIntro");

            // Mapping by position: the BonusHit/BonusTrigger/BonusLoop array lands in
            // anticipatorsSound, Anticipation in soundWrap (the model's speedUp) and BonusIntro in
            // bonus.
            return GetSoundModelInstance(reelStop, spin, win, bonus, antic, intro);
        }

        protected override IReelSoundModel GetSoundModelInstance(
            SoundPlayerSceneObject[] reelStop, SoundPlayerSceneObject spinSound, SoundPlayerSceneObject[] win, SoundPlayerSceneObject[] anticipatorsSound, SoundPlayerSceneObject soundWrap, SoundPlayerSceneObject bonus)
        {
            return new CrazyCloversSoundModel(
                reelStop, spinSound, win, anticipatorsSound, soundWrap, bonus, _reelStateProvider, CreateWinSoundConfig());
        }
    }

    class CrazyCloversSoundModel : SOLMETORReelSoundModel
    {
        public CrazyCloversSoundModel(SoundPlayerSceneObject[] stopReel, SoundPlayerSceneObject startSpin, SoundPlayerSceneObject[] winSounds, IList<SoundPlayerSceneObject> anticipators, SoundPlayerSceneObject speedUp, SoundPlayerSceneObject bonusSound, IReelStateProvider reelStateProvider, IWinSoundConfig winSoundConfig) : base(stopReel, startSpin, winSounds,
            anticipators,
            speedUp, bonusSound, reelStateProvider, winSoundConfig)
        {
            // Kept as its own reference so GetAnticipatorSound can index the list directly.
            _anticipators = anticipators;
            _isRespin = false;
        }

        protected override void ReelStateProviderOnSpinResponse(SpinResponseEx spinResponseEx, SpinResponseEx responseEx)
        {
            base.ReelStateProviderOnSpinResponse(spinResponseEx, responseEx);
            // Set after the base handling; any positive RespinCount marks respin mode until the
            // next response arrives.
            _isRespin = spinResponseEx.RespinCount > 0;
        }

        private IList<SoundPlayerSceneObject> _anticipators;
        private bool _isRespin;

        /// <summary>
        /// Outside respins the sound is picked by WinRate through the win sound config; in respin
        /// mode it is always BonusSound, which the component fills with BonusIntro.
        /// </summary>
        public override SoundPlayerSceneObject GetWinSound()
        {
            if (!_isRespin)
            {
                return _winSoundConfig.GetWinSoundByWinRate(WinSounds, WinRate);
            }
            else
            {
                return BonusSound;
            }
        }

        /// <summary>
        /// Ignores reel; an index beyond the list throws. Index 2 yields BonusLoop as the component
        /// assembles the list.
        /// </summary>
        public override SoundPlayerSceneObject GetAnticipatorSound(int reel, int anticipator)
        {
            return _anticipators[anticipator];
        }
    }
}
