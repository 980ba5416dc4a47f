/*
 * Decides what follows a finished bonus round by comparing its payout with the current total bet,
 * then runs the rate-us and unlock steps. Execute copies its arguments into fields that the
 * private helpers read, so the helpers only work after Execute has set them. Thresholds come from
 * dynamic config as bet multipliers and choose between playing win sounds, the share popup, the
 * big-win screen and the bonanza screen. Sharing choices are passed upward as gift-sharing events
 * through the controller given to Execute.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SOLMETOR.Areas.MachineScreen.Slots;
using SOLMETOR.Areas.MachineScreen.UnlockGame;
using SOLMETOR.Areas.RateUs;
using SOLMETOR.Areas.MegaWin;
using DynamicConfig;
using SF.Common.UI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Machines.Slots;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Machines.UI.Popups.MegaWin;
using SF.Common;
using SF.Common.Controllers.Infra;
using XLog;
using VDS.Areas.MachineScreen;
using Core;
using BRITEVEX.Shared.RateUs;
using BRITEVEX.Shared;
using SOLMETOR.Areas.MachineScreen.Balance;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Machines.Controllers;
using SOLMETOR.Areas.Machine.Components.Infra;
using SOLMETOR.Areas.Machine.Components;
using System.Collections.Generic;
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Areas.MachineScreen.Bonus
{
    public class EndBonusCommand : CommandBase
    {
        private readonly MachineTable _machineTable;
        private readonly BetManager _betManager;
        private readonly IDynamicConfig _dynamicConfig;
        private readonly CommandFactory _commandFactory;
        private readonly ShareBonusCommand _shareBonusCommand;
        private readonly ShowWinPopupCommand _showWinPopupCommand;
        private readonly HandleUnlockRoomOrCasinoCommand _handleUnlockRoomOrCasinoCommand;
        /// <summary>
        /// These mutable fields are overwritten on each Execute call, and the helpers below read
        /// them instead of taking parameters.
        /// </summary>
        private SlotStateProvider _slotState;
        private IViewContext _viewContext;
        private CancellationToken _cancellationToken;
        private GameEnvironment _gameEnvironment;
        private ControllerBase _controller;
        private SOLMETORReelSoundModel _soundModel;
        private readonly IRateUsService _rateUsService;
        private readonly ControllerFactory _controllerFactory;
        private readonly IOverlayFactory _overlayFactory;
        private readonly GameSession _gameSession;

        /// <summary>
        /// When true, the bonanza popup receives false for its last argument.
        /// </summary>
        private bool _freeSpins;
        private static readonly Logger Log = LogManager.Default.GetLogger("EndBonusCommand");

        public EndBonusCommand(MachineTable machineTable, BetManager betManager, IDynamicConfig dynamicConfig, 
            CommandFactory commandFactory, IRateUsService rateUsService, ControllerFactory controllerFactory,
            IOverlayFactory overlayFactory, GameSession gameSession)
        {
            _machineTable = machineTable;
            _betManager = betManager;
            _dynamicConfig = dynamicConfig;
            _commandFactory = commandFactory;
            _rateUsService = rateUsService;
            _controllerFactory = controllerFactory;
            _overlayFactory = overlayFactory;
            _gameSession = gameSession;
            // The three sub-commands are resolved once here and reused on every Execute call.
            _shareBonusCommand = _commandFactory.Get<ShareBonusCommand>();
            _showWinPopupCommand = _commandFactory.Get<ShowWinPopupCommand>();
            _handleUnlockRoomOrCasinoCommand = _commandFactory.Get<HandleUnlockRoomOrCasinoCommand>();
        }

        public virtual async Task Execute(IViewContext viewContext, CancellationToken cancellationToken, GameEnvironment gameEnvironment,
            SOLMETORReelSoundModel soundModel, ControllerBase controller, double bonusResult, int gameId, string gameName, bool freeSpins = false)
        {
            _slotState = gameEnvironment.SlotState;
            _viewContext = viewContext;
            _controller = controller;
            _gameEnvironment = gameEnvironment;
            _cancellationToken = cancellationToken;
            _soundModel = soundModel;
            _freeSpins = freeSpins;

            List<object> config;

            // Without the conditions key only the share popup is tried. The method then returns
            // before the rate-us and unlock steps run.
            if (_dynamicConfig.TryGet("bonus:end_bonus_popup_conditions", out config) == false)
            {
                await ShowSharePopup(bonusResult, gameId, gameName);
                return;
            }

            // Each entry is parsed as an integer multiple of the total bet; int.Parse throws on an
            // entry that is not an integer.
            var conditionValues = config.Select(o => int.Parse(o.ToString())).ToArray();
            double totalBet = _betManager.TotalBet;

            // Example with conditions [5, 15, 30] and total bet 100: a payout of 400 only plays
            // sounds, and 1000 shows the share popup. A payout of 2000 shows the big-win screen
            // and then the share popup, and 3000 or more shows the bonanza screen. With fewer
            // entries the higher tiers cannot be reached, so a payout at or above the last
            // threshold matches no branch and nothing is shown.
            if (conditionValues.Length > 0 && bonusResult < conditionValues[0] * totalBet)
            {
                PlayWinSound(bonusResult);
                Log.Debug("Bonus has been finished without big win");
            }

            else if (conditionValues.Length > 1 && bonusResult >= conditionValues[0] * totalBet && bonusResult < conditionValues[1] * totalBet)
            {
                await ShowSharePopup(bonusResult, gameId, gameName);
            }

            else if (conditionValues.Length > 2 && bonusResult >= conditionValues[1] * totalBet && bonusResult < conditionValues[2] * totalBet)
            {
                await ShowBigWinSceen(bonusResult);
                await ShowSharePopup(bonusResult, gameId, gameName);
            }

            else if (conditionValues.Length > 2 && bonusResult >= conditionValues[2] * totalBet)
            {
                await ShowBonanzaWinSceen(bonusResult);
                PlayWinSound(bonusResult);
            }

            // Reached whichever branch matched, or when none matched, but not when the conditions
            // key is missing.
            await controller.CreateAndAddController<RateUsController, RateUsResult>(_controllerFactory, _overlayFactory);

            await _handleUnlockRoomOrCasinoCommand.UpdateUnlockFeatures();

            // Runs after UpdateUnlockFeatures has completed, against the session's game list and
            // with false as the last argument.
            await _handleUnlockRoomOrCasinoCommand.Execute(controller, _gameSession.Games, viewContext, cancellationToken, false);
        }

        private async Task ShowBonanzaWinSceen(double bonusResult)
        {
            await _rateUsService.BonanzaWin();

            // The free-spins flag is passed inverted. Only a completed result of Share dispatches
            // the mega-win sharing event, wrapped in the UnlockGame BubblingEvent.
            var showWinPopupResult = await _showWinPopupCommand.ExecuteBonanzaWin(_viewContext, _cancellationToken, bonusResult, _slotState, !_freeSpins);
            if (showWinPopupResult.IsCompleted && showWinPopupResult.Result == MegaWinResult.Share)
            {
                _controller.DispatchBubblingEvent(new Areas.MachineScreen.UnlockGame.BubblingEvent(new GiftSharingEvent(new MegaWinSharing(bonusResult))));
            }
        }

        private async Task ShowBigWinSceen(double bonusResult)
        {
            await _rateUsService.BigWin();
            await _showWinPopupCommand.ExecuteBigWin(_viewContext, _cancellationToken, bonusResult);
        }

        /// <summary>
        /// Skipped when no sound model was given. The win rate is recalculated from the payout and
        /// total bet before the sounds are fetched, and each sound plays only if both it and its
        /// player exist.
        /// </summary>
        private void PlayWinSound(double bonusResult)
        {
            if (_soundModel != null)
            {
                _soundModel.RecalculateWinRate(bonusResult, _betManager.TotalBet);
                _soundModel.ResetBonusFlag();
                _soundModel.GetWinSound()?.Player?.Play();
                _soundModel.GetBonusWinSound()?.Player?.Play();
            }
        }

        private async Task ShowSharePopup(double bonusResult, int gameId, string gameName)
        {
            bool isPopupEnabled;

            // The popup is suppressed only when the key exists and is false; a missing key leaves
            // it enabled.
            if (_dynamicConfig.TryGet<bool>("bonus:show_end_bonus_popup", out isPopupEnabled) && isPopupEnabled == false)
            {
                return;
            }

            PlayWinSound(bonusResult);
            var shareBonusResult = await _shareBonusCommand.Execute(_viewContext, _cancellationToken, _gameEnvironment, _machineTable, gameId);
            // Unlike the bonanza path, this event is dispatched without the BubblingEvent wrapper.
            // It is sent only when the share command completed with true.
            if (shareBonusResult.IsCompleted && shareBonusResult.Result)
                _controller.DispatchBubblingEvent(new GiftSharingEvent(new BonusGameSharing(gameName, bonusResult, gameId)));
        }
    }
}
