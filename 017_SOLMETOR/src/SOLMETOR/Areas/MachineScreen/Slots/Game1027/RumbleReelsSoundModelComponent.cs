/*
 * Builds this game's reel sound model and adapts it to free spins. The component gathers per-reel
 * stop sounds, five win sounds, two anticipator sounds and the bonus intro sound from the scenes.
 * The model plays the bonus sound as the win sound when free spins start, and uses the anticipator
 * lookup for the start-spin sound while free spins run. Free-spin state is read from each spin
 * response but applied only when the spin stops, so the sound switch affects the next spin.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    internal class RumbleReelsSoundModelComponent : ReelSoundModelComponent
    {
        protected override IReelSoundModel CreateSoundModel(SceneObject soundScene, string spinSoundName)
        {
            var reelStopSounds = GetReelStopSounds(soundScene, GameEnvironment.ReelConfig.ReelCount, "reel_stop");
            var spinSound = GetSoundByName(soundScene, spinSoundName);
            var winSounds = GetWinSounds(soundScene, 5);
            var anticipatorSounds = GetAnticipatorSounds(soundScene);
            var speedUpSound = GetSpeedUpSound(soundScene);
            // The bonus sound is looked up in RootScene rather than soundScene, as are the
            // anticipator sounds below.
            var bonusSound = GetSoundByName(GameEnvironment.RootScene,"BonusIntroSound");

            return GetSoundModelInstance(reelStopSounds, spinSound, winSounds, anticipatorSounds, speedUpSound, bonusSound);
        }

        protected override IReelSoundModel GetSoundModelInstance(SoundPlayerSceneObject[] reelStop, SoundPlayerSceneObject spinSound, SoundPlayerSceneObject[] win, SoundPlayerSceneObject[] anticipatorsSound, SoundPlayerSceneObject soundWrap, SoundPlayerSceneObject bonus)
        {
            // _reelStateProvider is passed in here because the model subscribes to its
            // spin-stopped and init-response events in its constructor.
            return new RumbleReelsSoundModel(reelStop, spinSound, win, anticipatorsSound, soundWrap, bonus, _reelStateProvider, CreateWinSoundConfig());
        }
        
        protected override SoundPlayerSceneObject[] GetAnticipatorSounds(SceneObject soundScene)
        {
            return new[]
            {
                GetSoundByName(GameEnvironment.RootScene, "ReelSpinSound"),
                GetSoundByName(GameEnvironment.RootScene, "WildReelSound")
            };
        }
    }

    internal class RumbleReelsSoundModel : SOLMETORReelSoundModel
    {
        /// <summary>
        /// _haveFreeSpins follows the latest spin response. _isFreeSpins is what GetStartSpinSound
        /// reads, and it catches up only on SpinStopped or an init response.
        /// </summary>
        private bool _haveFreeSpins;
        private bool _isFreeSpins;

        public RumbleReelsSoundModel(SoundPlayerSceneObject[] stopReel, SoundPlayerSceneObject startSpin, SoundPlayerSceneObject[] winSounds, IList<SoundPlayerSceneObject> anticipators, SoundPlayerSceneObject speedUp, SoundPlayerSceneObject bonusSound, IReelStateProvider reelStateProvider, IWinSoundConfig winSoundConfig) : base(stopReel, startSpin, winSounds, anticipators, speedUp, bonusSound, reelStateProvider, winSoundConfig)
        {
            reelStateProvider.SpinStopped += ReelStateProviderOnSpinStopped;
            reelStateProvider.InitGameResponse += ReelStateProviderOnInitGameResponse;
        }

        private void ReelStateProviderOnSpinStopped()
        {
            _isFreeSpins = _haveFreeSpins;
        }

        private void ReelStateProviderOnInitGameResponse(BRITEVEX.Machines.Networking.Model.SpinResponseEx spinResponseEx, BRITEVEX.Machines.Networking.Model.SpinResponseEx responseEx)
        {
            // On game init both flags are set together, so a session resumed with free spins left
            // uses the free-spin start sound from its first spin.
            _isFreeSpins = _haveFreeSpins = spinResponseEx.TotalFreeSpins > 0;
        }

        protected override void ReelStateProviderOnSpinResponse(BRITEVEX.Machines.Networking.Model.SpinResponseEx spinResponseEx, BRITEVEX.Machines.Networking.Model.SpinResponseEx responseEx)
        {
            base.ReelStateProviderOnSpinResponse(spinResponseEx, responseEx);

            // Both parts must hold. For example, TotalFreeSpins 10 with an empty FreeSpins gives
            // false.
            _haveFreeSpins = spinResponseEx.TotalFreeSpins > 0 && spinResponseEx.FreeSpins.Count > 0;
        }

        public override SoundPlayerSceneObject GetWinSound()
        {
            return IsStartFreeSpins ? BonusSound
                : _winSoundConfig.GetWinSoundByWinRate(WinSounds, WinRate);
        }

        public override SoundPlayerSceneObject GetStartSpinSound()
        {
            // While _isFreeSpins is set, the start-spin sound comes from the base anticipator
            // lookup instead of the regular spin sound.
            return !_isFreeSpins 
                ? base.GetStartSpinSound()
                : GetAnticipatorSound();
        }
    }
}
