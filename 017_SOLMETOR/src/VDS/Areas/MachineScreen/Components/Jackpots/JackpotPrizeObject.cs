/*
 * Keeps a jackpot's displayed dollar amount in step with incoming jackpot data and the player's
 * total bet, sending formatted text to the injected updater. Regular updates animate a linear
 * tween up to the new prize, while forced and free-spin updates set the text at once. A bet change
 * during a tween is folded into each animated frame; otherwise it forces an immediate refresh.
 */
using System;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Utils;
using SF.Common.Utils;
using BRITEVEX.Shared.API.Model.Lobby;

namespace VDS.Areas.MachineScreen.Components.Jackpots {
    public class JackpotPrizeObject : IDisposable {
        private Animator _animator;
        /// <summary>
        /// Set only while a tween started by UpdateJackpotInfo runs; its Done handler clears it.
        /// </summary>
        private bool _animatorState;
        private GameJackpotDto _jackpotInfo;
        private double _currentTotalBet;
        private readonly IJackpotUpdater _jackpotUpdater;
        /// <summary>
        /// Bet change accumulated during a tween; every info update resets it to zero.
        /// </summary>
        private double _updateBetDelta;
        private double _lastUpdatedValue;

        public double FullPrize { get; private set; }
        public GameJackpotDto JackpotInfo { get { return _jackpotInfo; } }

        public JackpotPrizeObject(SceneObject sceneObject, GameJackpotDto initialJackpotInfo, double totalBet, IJackpotUpdater jackpotUpdater) {
            _jackpotInfo = initialJackpotInfo;
            _currentTotalBet = totalBet;
            _jackpotUpdater = jackpotUpdater;

            _animator = new Animator(sceneObject.FramePulse);
            _animatorState = false;
            _updateBetDelta = 0;
        }

        public void UpdateJackpotInfoOnFreeSpin(GameJackpotDto newJackpotInfo) {
            _updateBetDelta = 0;

            // Free-spin amount leaves out the prize, and neither FullPrize nor _jackpotInfo
            // changes here.
            var newFullPrize = newJackpotInfo.combinationMultiplier * _currentTotalBet;

            _animator.InterruptAction();

            _jackpotUpdater.UpdateJackpotValue(this, "$" + newFullPrize.ToCommaSeparatedString());

            _lastUpdatedValue = newFullPrize;
        }

        public void UpdateJackpotInfo(GameJackpotDto newJackpotInfo, bool force = false) {
            _updateBetDelta = 0;

            var newFullPrize = newJackpotInfo.prize + newJackpotInfo.combinationMultiplier * _currentTotalBet;
            FullPrize = newFullPrize;

            var lastUpdatedValue = _lastUpdatedValue;

            if(force) {
                _animator.InterruptAction();

                _jackpotUpdater.UpdateJackpotValue(this, "$" + newFullPrize.ToCommaSeparatedString());

                _lastUpdatedValue = newFullPrize;
            } else {
                var oldFullPrize = _jackpotInfo.prize + _jackpotInfo.combinationMultiplier * _currentTotalBet;
                // Starts from the lower value, e.g. shown 90, old prize 100, new 150 tweens 90 to
                // 150 over 20000; if the start is not below the new prize, nothing animates or is
                // displayed.
                var startValue = lastUpdatedValue < oldFullPrize ? lastUpdatedValue : oldFullPrize;

                if(startValue < newFullPrize) {
                    _animator.InterruptAction();
                    _animatorState = true;

                    _animator.LinearInterpolation(20000, startValue, newFullPrize, JackpotUpdateProcess, MathHelper.LinearInterpolation);

                    _animator.CurrentAction().Done += () => { _animatorState = false; };
                }
            }

            _jackpotInfo = newJackpotInfo;
        }

        private void JackpotUpdateProcess(double value) {
            // With multiplier 5 and the bet raised by 2 mid-tween, every frame shows the tween
            // value plus 10.
            var newValue = value + _updateBetDelta * _jackpotInfo.combinationMultiplier;

            _jackpotUpdater.UpdateJackpotValue(this, "$" + newValue.ToCommaSeparatedString());

            _lastUpdatedValue = newValue;
        }

        public void UpdateTotalBet(double newTotalBet) {
            if(_animatorState) {
                _updateBetDelta += newTotalBet - _currentTotalBet;
                _currentTotalBet = newTotalBet;
            } else {
                _currentTotalBet = newTotalBet;
                UpdateJackpotInfo(_jackpotInfo, true);
            }
        }

        public void InterruptAnimator() {
            _animator.InterruptAction();
        }

        public void Dispose() {
            _animator.Dispose();
        }
    }
}
