/*
 * Sound model that plays the bonus sound instead of the start-spin sound during respins. It
 * follows the reel state provider's events. A spin response stores its respin count, and a spin
 * stop turns respin mode on when that count is above zero. Stop-idle turns respin mode off. Respin
 * mode therefore holds from the stop of a respin-bearing spin until idle, which covers the respin
 * spins.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using BRITEVEX.Machines.Networking.Model;
using System.Collections.Generic;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1053
{
    public class WildWildRespinSoundModel : SOLMETORReelSoundModel
    {
        /// <summary>
        /// Read by GetStartSpinSound; written only by the stop and stop-idle handlers.
        /// </summary>
        private bool _isRespin;
        /// <summary>
        /// Last respin count seen in a spin response; 0 means the next stop does not enter respin
        /// mode.
        /// </summary>
        private int _respinCount;

        public WildWildRespinSoundModel(SoundPlayerSceneObject[] stopReel, SoundPlayerSceneObject startSpin,
                                        SoundPlayerSceneObject[] winSounds, IList<SoundPlayerSceneObject> anticipators,
                                        SoundPlayerSceneObject speedUp, SoundPlayerSceneObject bonusSound, 
                                        IReelStateProvider reelStateProvider, IWinSoundConfig winSoundConfig)
            : base(stopReel, startSpin, winSounds, anticipators, speedUp, bonusSound, reelStateProvider,
                   winSoundConfig)
        {
            reelStateProvider.SpinStopped += ReelStateProvider_SpinStopped;
            reelStateProvider.SpinResponse += ReelStateProvider_SpinResponse;
            reelStateProvider.StopIdle += ReelStateProvider_StopIdle;
        }

        private void ReelStateProvider_StopIdle()
        {
            _isRespin = false;
        }


        private void ReelStateProvider_SpinResponse(SpinResponseEx cur, SpinResponseEx prev)
        {
            _respinCount = cur.RespinCount;
        }

        private void ReelStateProvider_SpinStopped()
        {
            _isRespin = _respinCount > 0;
        }

        public override SoundPlayerSceneObject GetStartSpinSound()
        {
            if (!_isRespin)
            {
                return base.GetStartSpinSound();
            }

            // BonusSound holds the RespinSound object, which the component passes in the bonus
            // argument.
            return BonusSound;
        }
    }
}
