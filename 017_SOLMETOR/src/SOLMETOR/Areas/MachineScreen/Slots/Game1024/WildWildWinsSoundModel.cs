/*
 * Gives WildWildWins its respin sounds: the spin that follows a result with respins starts with
 * the respin loop sound and stops reels with the respin stop sound. Two flags track this.
 * _currentRespin takes each spin response's respin state, and SpinStopped copies it into
 * _previousRespin, which the next spin's sound choice reads. For example, a response with
 * RespinCount 1 sets _currentRespin, so after that spin stops _previousRespin is true and the next
 * spin uses the respin sounds. If that next response has RespinCount 0, both flags are false once
 * it stops.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using ReelsEngine;
using Evtero;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1024
{
    class WildWildWinsSoundModel : SOLMETORReelSoundModel
    {
        private bool _currentRespin;
        private bool _previousRespin;
        private SoundPlayerSceneObject _respinLoopSound;
        private SoundPlayerSceneObject _respinStopSound;

        public WildWildWinsSoundModel(SoundPlayerSceneObject[] stopReel,
                                      SoundPlayerSceneObject startSpin,
                                      SoundPlayerSceneObject[] winSounds,
                                      IList<SoundPlayerSceneObject> anticipators, SoundPlayerSceneObject speedUp, SoundPlayerSceneObject bonusSound, SoundPlayerSceneObject respinLoopSound, SoundPlayerSceneObject respinStopSound, IReelStateProvider reelStateProvider, IWinSoundConfig winSoundConfig)
            : base(stopReel, startSpin, winSounds, anticipators, speedUp, bonusSound, reelStateProvider, winSoundConfig)
        {
            _respinLoopSound = respinLoopSound;
            _respinStopSound = respinStopSound;
            // Both handlers are attached to the reel state provider here; without them the flags
            // would never change from false.
            reelStateProvider.SpinStopped += ReelStateProviderSpinStopped;
            reelStateProvider.InitGameResponse += OnInitGameResponse;
        }

        private void ReelStateProviderSpinStopped()
        {
            _previousRespin = _currentRespin;
        }

        private void OnInitGameResponse(SpinResponseEx currentResponse, SpinResponseEx previousResponse)
        {
            // A game restored with respins sets both flags, so its first spin already plays the
            // respin sounds without waiting for a stop.
            if ( currentResponse.RespinCount >0)
                _previousRespin = _currentRespin =
                               true;
        }

        #region Overrides of SOLMETORReelSoundModel

        protected override void ReelStateProviderOnSpinResponse(SpinResponseEx spinResponseEx, SpinResponseEx responseEx)
        {
            _currentRespin = spinResponseEx.RespinCount>0;
            base.ReelStateProviderOnSpinResponse(spinResponseEx, responseEx);
        }

        public override SoundPlayerSceneObject GetStartSpinSound()
        {
            if (!_previousRespin)
                return base.GetStartSpinSound();
            return _respinLoopSound;

        }

        public override SoundPlayerSceneObject GetStopReelSound(int reel)
        {
            if (!_previousRespin)
                return base.GetStopReelSound(0);
            return _respinStopSound;
        }

        #endregion
    }
}
