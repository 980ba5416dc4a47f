/*
 * Reel sound model that chooses the win sound from the latest spin response. It subscribes to the
 * reel state provider at construction. On each response it records the bonus and free-spin start
 * flags, the win type, the total bet and the win-to-bet rate. GetWinSound returns the bonus sound
 * while the bonus flag is set, otherwise it asks the win sound config to choose among the win
 * sounds by rate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using ReelsEngine;
using BRITEVEX.Machines.Networking.Model;
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.Machine.Components
{
    public class SOLMETORReelSoundModel:DefaultReelSoundModel
    {
        protected readonly SoundPlayerSceneObject[] WinSounds;
        protected readonly SoundPlayerSceneObject BonusSound;
        protected readonly IWinSoundConfig _winSoundConfig;
        
        private int _ind;
        protected bool IsStartFreeSpins;
        protected bool IsBonus;
        protected double WinRate;
        private double _totalBet;
        protected SpinResponseEx CurrentResponse;

        /// <summary>
        /// Entry 0 of winSounds becomes the base model's default win sound, so the array needs at
        /// least one element.
        /// </summary>
        public SOLMETORReelSoundModel(SoundPlayerSceneObject[] stopReel, SoundPlayerSceneObject startSpin, SoundPlayerSceneObject[] winSounds, IList<SoundPlayerSceneObject> anticipators, SoundPlayerSceneObject speedUp, SoundPlayerSceneObject bonusSound,
           IReelStateProvider reelStateProvider, IWinSoundConfig winSoundConfig) : base(stopReel, startSpin, winSounds.First(), anticipators, speedUp)
        {
            _winSoundConfig = winSoundConfig;
            WinSounds = winSounds;
            BonusSound = bonusSound;

            reelStateProvider.SpinResponse += ReelStateProviderOnSpinResponse;
        }

        protected virtual void ReelStateProviderOnSpinResponse(SpinResponseEx spinResponseEx, SpinResponseEx responseEx)
        {
            CurrentResponse = spinResponseEx;

            IsStartFreeSpins = spinResponseEx.FreeSpins.IsBegin;
            IsBonus = spinResponseEx.IsBonus;
            _ind = (int) spinResponseEx.WinType;

            // Total bet is BetValue times Lines: for example, BetValue 2 over 20 lines gives 40,
            // and a win of 200 gives rate 5, which DefaultWinSoundConfig maps to index 2.
            _totalBet = spinResponseEx.Bet.BetValue*spinResponseEx.Bet.Lines;
            WinRate = spinResponseEx.Bet.BetValue <= 0? 0: spinResponseEx.WinAmount/_totalBet;
        }

        public void RecalculateWinRate(double amount, double totalBet = double.NaN)
        {
            // The stored total bet is replaced only when it is zero and a total was supplied;
            // otherwise the supplied value is ignored.
            _totalBet = Math.Abs(_totalBet) <= 0 && !double.IsNaN(totalBet)? totalBet: _totalBet;
            WinRate = _totalBet <= 0 ? 0 : amount / _totalBet;
        }

        public void ResetBonusFlag()
        {
            IsBonus = false;
        }

        public override SoundPlayerSceneObject GetWinSound()
        {
            if (IsBonus)
            {
                return BonusSound;
            }

            return _winSoundConfig.GetWinSoundByWinRate(WinSounds, WinRate);
        }

        public virtual SoundPlayerSceneObject GetBonusWinSound()
        {
            return null;
        }
    }
}
