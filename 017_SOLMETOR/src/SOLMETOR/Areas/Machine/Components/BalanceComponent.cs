/*
 * Keeps the local balance, experience and piggy-bank values in step with spins by hooking slot
 * state transitions. Entering MakeRequest subtracts the bet, adds predicted experience and flags a
 * piggy-bank change. Entering Stop adds the win and the server piggy-bank value. It then aligns
 * balance and experience with the server's UserStatus. When experience differs, it refreshes
 * features and promotions and reapplies the current bet. Promotion state decides whether max-bet
 * spins earn boosted experience. Handlers are attached in OnStart and detached in OnStop.
 */
using System.Runtime.CompilerServices;
using SOLMETOR.Controllers.Events;
using Core;
using Core.Controllers.Infra.Events;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.States;
using XLog;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.Analytics.FbEvent;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Utils;
using Evtero;
using Evtero.Ext;
using System.Diagnostics;
using System;
using SOLMETOR.Areas.Generic;
using BRITEVEX.Shared;
using SOLMETOR.Areas.MachineScreen.UnlockGame;
using BRITEVEX.Shared.API.Model.Lobby;
using Nito.AsyncEx;

namespace SOLMETOR.Areas.Machine.Components {
    public class BalanceComponent : SlotComponentBase {
        private readonly GameSession _gameSession;
        private readonly BetManager _betManager;
        private readonly CommandFactory _commandFactory;
        private readonly IFbEventLogger _fbEventLogger;
        private readonly LobbyApi _lobbyApi;
        private readonly PromotionService _promotionService;
        
        /// <summary>
        /// Copied from StartGameResponse in OnInitialize. It scales the total bet into experience
        /// per spin.
        /// </summary>
        private double _xpMultiplier;
        /// <summary>
        /// Non-null only while the max-bet promotion applies. In that case AddExperience multiplies
        /// max-bet experience by its multiplier.
        /// </summary>
        private MultiplySrData _maxBetKickPromotion;
        /// <summary>
        /// Read once at initialization, so the exp-bonus promotion blocks the max-bet kick only if
        /// it was enabled after the game started.
        /// </summary>
        private bool _wasHigherMaxBetEnabledOnStart;
        /// <summary>
        /// Values closer than 0.01 count as equal. For example, 1000.005 against 1000 gives 0.005,
        /// which is treated as in sync.
        /// </summary>
        private const double Tolerance = 0.01;
        private int _tryCheckBalanceCount;
        private int _tryCheckXpCount;
        private UpdateFeaturesCommand _updateFeaturesCommand;
        
        public BalanceComponent(GameSession gameSession, BetManager betManager, CommandFactory commandFactory, IFbEventLogger fbEventLogger, LobbyApi lobbyApi, PromotionService promotionService) {
            _gameSession = gameSession;
            _betManager = betManager;
            _commandFactory = commandFactory;
            _fbEventLogger = fbEventLogger;
            _lobbyApi = lobbyApi;
            _promotionService = promotionService;

            // The command is fetched once here and reused by every ValidateXpAndBalance call.
            _updateFeaturesCommand = commandFactory.Get<UpdateFeaturesCommand>();
        }

        protected override void OnInitialize() {
            _xpMultiplier = StartGameResponse.ExperienceMultiplier;
            _wasHigherMaxBetEnabledOnStart = _gameSession.Promotions.IsEnabled(GamePromotion.MaxBetMultiplyExpBonus);
        }

        private void UpdateMaxBetKickStatus() {
            // The kick applies only when all of these hold: Expbet23 is enabled, MaxBetPromo is
            // enabled, and DailyMasterRushX2 is disabled. It also needs the exp-bonus promotion to
            // be either off or already on at start.
            if (_gameSession.IsFeatureEnabled(GameFeature.Expbet23) 
                && _gameSession.Promotions.IsEnabled(GamePromotion.MaxBetPromo) 
                && !_gameSession.Promotions.IsEnabled(GamePromotion.DailyMasterRushX2) 
                && (_wasHigherMaxBetEnabledOnStart || !_gameSession.Promotions.IsEnabled(GamePromotion.MaxBetMultiplyExpBonus))) {
                _maxBetKickPromotion = _gameSession.Promotions.GetData<MultiplySrData>(GamePromotion.MaxBetPromo);
            } else {
                _maxBetKickPromotion = null;
            }
        }
        
        private void OnPromotionsChanged () {
            UpdateMaxBetKickStatus();
        }
        
        protected override void OnStart() {
            UpdateMaxBetKickStatus();
            _gameSession.PromotionsChanged += OnPromotionsChanged;
            StateMachine.Stop.ParamedEntered += AddBalance;
            StateMachine.Stop.ParamedEntered += AddPiggyBankBalance;
            StateMachine.Stop.ParamedEntered += ValidateXpAndBalance;
            StateMachine.MakeRequest.ParamedEntering += AddExperience;
            StateMachine.MakeRequest.ParamedEntering += SubstractBet;
            StateMachine.MakeRequest.ParamedEntering += NotifyPiggyBankBalanceChanding;
            StateMachine.BeginGiftSpins.ParamedEntering += UpdateBet;
            StateMachine.BeginFreeSpins.ParamedEntering += UpdateBet;
            StateMachine.FreeSpin.ParamedEntering += UpdateBet;
            StateMachine.GiftSpin.ParamedEntering += UpdateBet;

            // Zero experience at start is reported as a user who is not yet playing.
            if(Math.Abs(_gameSession.Experience) < Tolerance)
            {
                _fbEventLogger.UserActivity( 
                    FbEventParameter.CreateUserActivityNotPlaying()
                );
            }

        }

        protected async void ValidateXpAndBalance(SpinResponseEx current, SpinResponseEx previous) {
            // Adds the gap to the server balance, so the local balance ends equal to it. For
            // example, local 1000 and server 1250 adds 250.
            AddBalance(current.UserStatus.Balance - _gameSession.Balance);
            if(Math.Abs(_gameSession.Experience - current.UserStatus.Experience) > Tolerance) {
                // Replaces the locally predicted experience with the server value before the
                // awaits below.
                _gameSession.AddExperience(current.UserStatus.Experience - _gameSession.Experience);   
                await _updateFeaturesCommand.Execute(GameFeature.Expbet23);
                _ = await _promotionService.UpdatePromotions();
                UpdateMaxBetKickStatus();
                // Re-selecting the current bet after promotions refresh lets the bet manager apply
                // any bet changes the new features or promotions allow.
                _betManager.SetBet(_betManager.CurrentBet.Id, true);
            }
        }
        
        protected override void OnStop() {
            StateMachine.Stop.ParamedEntered -= AddBalance;
            StateMachine.Stop.ParamedEntered -= AddPiggyBankBalance;
            StateMachine.Stop.ParamedEntered -= ValidateXpAndBalance;
            StateMachine.MakeRequest.ParamedEntering -= AddExperience;
            StateMachine.MakeRequest.ParamedEntering -= SubstractBet;
            StateMachine.MakeRequest.ParamedEntering -= NotifyPiggyBankBalanceChanding;
            StateMachine.BeginGiftSpins.ParamedEntering -= UpdateBet;
            StateMachine.BeginFreeSpins.ParamedEntering -= UpdateBet;
            StateMachine.FreeSpin.ParamedEntering -= UpdateBet;
            StateMachine.GiftSpin.ParamedEntering -= UpdateBet;
            _gameSession.PromotionsChanged -= OnPromotionsChanged;
        }

        protected virtual void AddExperience(SpinResponseEx current, SpinResponseEx previous) {   
            // Respins earn no experience. For example, TotalBet 100 times multiplier 2 gives 200,
            // and a max-bet kick with multiplier 1.5 at an in-range level gives 300.
            if (current.RespinCount == 0) {
                var expMultiplier = _betManager.TotalBet * _xpMultiplier;
                if (_maxBetKickPromotion != null && _betManager.CurrentBet == _betManager.MaxBet 
                    && _maxBetKickPromotion.minLevelInRange <= _gameSession.UserInfo.level && 
                    _gameSession.UserInfo.level <= _maxBetKickPromotion.maxLevelInRange) {
                    expMultiplier *= _maxBetKickPromotion.multiplier;
                }
                _gameSession.AddExperience(expMultiplier);   
            }
            // Reports playing activity while the server still shows zero experience for the spin.
            if (Math.Abs(current.UserStatus.Experience) < Tolerance)
            {
                _fbEventLogger.UserActivity(
                    FbEventParameter.CreateUserActivityPlaying()
                );
            }
        }
        
        protected virtual void NotifyPiggyBankBalanceChanding(SpinResponseEx current, SpinResponseEx previous) {   
            // Free spins leave the piggy bank untouched, both for this notice and in
            // AddPiggyBankBalance.
            if (!GameEnvironment.SlotState.IsFreespins) {
                _gameSession.NotifyPiggyBankBalanceChanging();
            }
        }

        protected virtual void AddPiggyBankBalance(SpinResponseEx current, SpinResponseEx previous) {   
            if (!GameEnvironment.SlotState.IsFreespins) {
                _gameSession.PiggyBankBalance = current.UserStatus.PiggyBankBalance;
            }
        }

        protected virtual void AddBalance(double amount) {
            _gameSession.Balance += amount;
        }

        protected override bool HandleEvent(IEvent e) {
            if (e is WinAmountEvent) {
				ProcessWinAmountEvent((WinAmountEvent)e);
            }
            return base.HandleEvent(e);
        }

        protected virtual void ProcessWinAmountEvent(WinAmountEvent e) {
            // When a bonus ends with no free spins left in the list but some were awarded, the win
            // is also added to the free-spins total.
            if (e is BonusGameEndedEvent && StateMachine.Bonus.CurrentResponse.FreeSpins.Count == 0
                && StateMachine.Bonus.CurrentResponse.TotalFreeSpins > 0) {
                    StateMachine.Bonus.CurrentResponse.FreeSpinsAmount += e.WinAmount;
            }
            // Every win event credits the balance, whether or not the bonus branch above ran.
            _gameSession.Balance += e.WinAmount;
        }

        protected virtual void SubstractBet(SpinResponseEx current, SpinResponseEx previous) {   
            // Compares before the bet is taken off, while the local balance still matches what the
            // server reported for this spin.
            CheckBalance(current);
            if (!GameEnvironment.SlotState.IsFreespins) {
                // The bet is charged once per paid spin. Free spins and respins cost nothing.
                if (current.RespinCount == 0) {
                    _gameSession.Balance -= _betManager.TotalBet;
                }
            }
        }
        
        protected virtual void AddBalance(SpinResponseEx current, SpinResponseEx previous) {   
            AddBalance(current.WinAmount);
        }

        protected virtual void UpdateBet(SpinResponseEx current, SpinResponseEx previous)
        {       
            // Applies the lines, bet and multiplier the server used, so free and gift spins show
            // the bet they actually ran with.
            _betManager.SetLines(current.Bet.Lines, true);
            _betManager.SetBet(current.Bet.BetId, false);
            _betManager.SetMultiplier(current.Bet.MultiplierId);
        }

        private void CheckBalance(SpinResponseEx current) {
            if (Math.Abs(current.UserStatus.Balance - _gameSession.Balance) > Tolerance) {
                // Counts consecutive mismatches beyond Tolerance. Any matching check resets the
                // count to zero.
                _tryCheckBalanceCount++;
            }
            else {
                _tryCheckBalanceCount = 0;
            }
        }

		/// <summary>
		/// Because of the Conditional attribute, calls to this method are compiled only in DEBUG
		/// builds.
		/// </summary>
		[Conditional("DEBUG")]
		async void ShowMessage(SpinResponseEx current, double delta)
		{
			await _commandFactory.Get<ShowGenericPopupCommand<Unit>>().Execute(ViewContext, StopToken, "Balance desync",
				string.Format("Current balance: {0}\r\nReal balance: {1}\r\nDelta: {2}", _gameSession.Balance.ToCommaSeparatedStringWithFractional()
					, current.UserStatus.Balance.ToCommaSeparatedStringWithFractional(), delta.ToCommaSeparatedStringWithFractional()), new[] { "Ok" }, true, true);
		}

        [Conditional("DEBUG")]
        async void CheckXp(SpinResponseEx current) {
            // Positive when the server has more experience than the local prediction.
            var delta = current.UserStatus.Experience - _gameSession.Experience;
			if (Math.Abs(delta) > Tolerance)
			{
				_tryCheckXpCount++;
			}
			else
			{
				_tryCheckXpCount = 0;
			}

			// The popup appears only on the second consecutive mismatch, so a single lagging value
			// is tolerated.
			if (_tryCheckXpCount > 1)
			{
                await _commandFactory.Get<ShowGenericPopupCommand<Unit>>().Execute(ViewContext, StopToken, "Experience desync",
					string.Format("Current xp: {0}\r\nReal xp: {1}\r\nDelta: {2}", _gameSession.Experience.ToCommaSeparatedStringWithFractional()
						, current.UserStatus.Experience.ToCommaSeparatedStringWithFractional(), delta.ToCommaSeparatedStringWithFractional()), new[] { "Ok" }, true, true);
			}
		}
    }
}
