/*
 * Decides whether the session balance covers the current total bet and, when it does not, walks
 * the player through a chain of prompts before completing with a result. OnStart completes with
 * Success only when the balance is at least TotalBet; every other path completes with Failure
 * after at most a few prompts. A balance from MinTotalBet up to TotalBet first tries an OutOfCoins
 * personal offer, then falls into the not-enough-coins chain. A lower balance runs its own chain.
 * Cooldown-gated prompts, the payment page and the out-of-coins popups all share the stop token,
 * and a flag kept on the GameSession carries state between checks.
 */
using System;
using System.Threading.Tasks;
using Core;
using Evtero;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Controllers;
using BRITEVEX.Machines.Controllers.Popups;
using BRITEVEX.Machines.UI.Popups.OutOfCoins;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.PersonalOffers.Service;
using BRITEVEX.Shared.Settings;
using SF.Common.Controllers.Infra;
using SOLMETOR.Areas.Settings;
using SOLMETOR.LobbyScreen;
using SOLMETOR.Areas.DailySpecialOffer;
using SOLMETOR.Areas.MachineScreen.Balance;
using SOLMETOR.Areas.PaymentPage;
using VDS.Core.Cooldown;
using SOLMETOR.Areas.MachineScreen.Events;
using OfferTriggerType = BRITEVEX.Shared.API.Model.PersonalOffers.TriggerType;
using TriggerType = VDS.Core.Cooldown.TriggerType;

namespace VDS.Areas.MachineScreen.Balance
{
    public class ClassicBalanceCheckController : ControllerWithResultBase<BalanceCheckResult>
    {
        /// <summary>
        /// Public, so other code can read or write the same session property this controller uses
        /// for its flag.
        /// </summary>
        public const string ShowNotEnoughCoinsPopupKey = "ShowNotEnoughCoinsPopup";

        private readonly GameSession _gameSession;
        private readonly BetManager _betManager;
        private readonly BetCalculator _betCalculator;
        private readonly UIFactory _uiFactory;
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly CommandFactory _commandFactory;
        private readonly MachinesEventAggregator _machinesEventAggregator;
        private readonly PersonalOffersService _personalOffersService;

        private readonly RenvatraAnalytics _analytics;
        private readonly PiggyTopPanelController _piggyTopPanelController;

        private readonly ClassicAppSettings _classicAppSettings;
        private readonly GamerSettings _gamerSettings;
        private readonly UserSettingsProvider _userSettingsProvider;
        private readonly CooldownSettings<TriggerType> _cooldownSettings;

        private readonly BackToLobbyCommand _goToLobbyCommand;
        private readonly ShowOutOfCoinsPopupsCommand _showOutOfCoinsPopupsCommand;
        /// <summary>
        /// Resolved once in the constructor and reused on every check, unlike the payment and piggy
        /// bank commands, which are fetched per call.
        /// </summary>
        private ShowDailySpecialOfferCommand _showDailySpecialOfferCommand;

        /// <summary>
        /// Stored on the GameSession rather than in a field, so later checks on the same session
        /// see it; reads false when never set. When true, the next short-balance check shows the
        /// not-enough-coins popup instead of opening the payment page directly.
        /// </summary>
        private bool ShowNotEnoughCoinsPopup
        {
            get => _gameSession.GetProperty(ShowNotEnoughCoinsPopupKey, false);
            set => _gameSession.SetProperty(ShowNotEnoughCoinsPopupKey, value);
        }

        public override bool HasFastInitialization => true;

        public ClassicBalanceCheckController(GameSession gameSession, BetManager betManager, BetCalculator betCalculator,
            UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, CommandFactory commandFactory,
            MachinesEventAggregator machinesEventAggregator, PersonalOffersService personalOffersService,
            RenvatraAnalytics analytics,
            PiggyTopPanelController piggyTopPanelController,
            ClassicAppSettings classicAppSettings, GamerSettings gamerSettings, UserSettingsProvider userSettingsProvider,
            CooldownSettings<TriggerType> cooldownSettings)
        {
            _gameSession = gameSession;
            _betManager = betManager;
            _betCalculator = betCalculator;
            _uiFactory = uiFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
            _commandFactory = commandFactory;
            _machinesEventAggregator = machinesEventAggregator;
            _personalOffersService = personalOffersService;
            _analytics = analytics;
            _piggyTopPanelController = piggyTopPanelController;
            _classicAppSettings = classicAppSettings;
            _gamerSettings = gamerSettings;
            _userSettingsProvider = userSettingsProvider;
            _cooldownSettings = cooldownSettings;
            _goToLobbyCommand = _commandFactory.Get<BackToLobbyCommand>();
            _showOutOfCoinsPopupsCommand = _commandFactory.Get<ShowOutOfCoinsPopupsCommand>();
            _showDailySpecialOfferCommand = _commandFactory.Get<ShowDailySpecialOfferCommand>();
        }

        protected override void OnInitialize()
        {

        }

        protected override async void OnStart()
        {
            // Example: balance 500 and TotalBet 400, or both 400, completes with Success before
            // any event, offer or popup.
            if (_gameSession.Balance >= _betManager.TotalBet)
            {
                Complete(BalanceCheckResult.Success);
                return;
            }

            // A stopped controller finishes with Failure rather than starting any prompt.
            if (StopToken.IsCancellationRequested)
            {
                Complete(BalanceCheckResult.Failure);
                return;
            }

            // Example: MinTotalBet 100 and TotalBet 400; a balance of 250 enters this branch, a
            // balance of 50 takes the else branch.
            if (_gameSession.Balance >= _betManager.MinTotalBet)
            {
                _machinesEventAggregator.OutOfCoins.OnNext(Unit.Nothing);

                bool offerTriggered;
                // The using block disposes the loading overlay once the awaited offer call
                // finishes, even if it throws.
                using (_loadingOverlayFactory.Show(ViewContext))
                {
                    offerTriggered = await _personalOffersService.TriggerOffer(OfferTriggerType.OutOfCoins);
                }

                // When no offer was triggered, control falls through past the else branch to the
                // not-enough-coins chain.
                if (offerTriggered)
                {
                    Complete(BalanceCheckResult.Failure);
                    return;
                }
            }
            else
            {
                _machinesEventAggregator.BalanceToLow.OnNext(Unit.Nothing);

                // Both cooldown calls in this branch use the NotEnoughFunds trigger and its
                // setting. A true result ends the check with Failure.
                if (await CooldownHelper.Call(_userSettingsProvider, TriggerType.NotEnoughFunds, _cooldownSettings[TriggerType.NotEnoughFunds], ShowXMore))
                {
                    Complete(BalanceCheckResult.Failure);
                    return;
                }

                bool lowBalanceOfferTriggered;
                using (_loadingOverlayFactory.Show(ViewContext))
                {
                    lowBalanceOfferTriggered = await _personalOffersService.TriggerOffer(OfferTriggerType.NotEnoughCoins);
                }

                if (lowBalanceOfferTriggered)
                {
                    Complete(BalanceCheckResult.Failure);
                    return;
                }

                // The offer call is awaited and may take time, so the stop token is checked again
                // before showing more prompts.
                if (StopToken.IsCancellationRequested)
                {
                    Complete(BalanceCheckResult.Failure);
                    return;
                }

                if (await CooldownHelper.Call(_userSettingsProvider, TriggerType.NotEnoughFunds, _cooldownSettings[TriggerType.NotEnoughFunds], ShowDailySpecialOffer))
                {
                    Complete(BalanceCheckResult.Failure);
                    return;
                }

                // With the coin store enabled, the payment page opens directly. Its result is
                // ignored, because the check completes with Failure either way.
                if (_gameSession.IsFeatureEnabled(GameFeature.CoinStore))
                {
                    await BuyCoins(TransactionSourceType.SmallPopOutOfChips);
                    Complete(BalanceCheckResult.Failure);
                    return;
                }

                // Without the coin store, a player who has not collected the bonus gets the
                // first-out-of-coins popup instead of the payment page.
                if (!(bool)_gamerSettings.IsBonusCollected)
                {
                    var firstOutOfCoinsResult = await _showOutOfCoinsPopupsCommand.ExecuteFirstOutOfCoins(ViewContext, StopToken);

                    // The lobby is opened only when the popup completed and returned GoToLobby. A
                    // cancelled or other result just ends the check.
                    if (firstOutOfCoinsResult.IsCompleted &&
                        firstOutOfCoinsResult.Result == OutOfCoinsFirstTimeResult.GoToLobby)
                    {
                        _goToLobbyCommand.Execute();
                    }

                    Complete(BalanceCheckResult.Failure);
                    Complete(BalanceCheckResult.Failure);
                    return;
                }

                // This analytics event is logged only on the path where the coin store is disabled
                // and the bonus has been collected.
                _analytics.LogEvent(() => new UserBuyActionEvent(BuyActionSource.OutOfChips,
                    ApplicationState.Machine));

                await BuyCoins(TransactionSourceType.SmallPopOutOfChips);
                Complete(BalanceCheckResult.Failure);
                return;
            }

            // Reached only from the MinTotalBet branch when no OutOfCoins offer was triggered. The
            // stop token is checked again after that await.
            if (StopToken.IsCancellationRequested)
            {
                Complete(BalanceCheckResult.Failure);
                return;
            }

            if (await CooldownHelper.Call(_userSettingsProvider, TriggerType.NotEnoughFunds, _cooldownSettings[TriggerType.NotEnoughFunds], ShowXMore))
            {
                Complete(BalanceCheckResult.Failure);
                return;
            }

            // Uses the same NotEnoughFunds trigger and cooldown setting as the XMore call above.
            bool ShowDailySpecialOfferCalled = await CooldownHelper.Call(_userSettingsProvider, TriggerType.NotEnoughFunds, _cooldownSettings[TriggerType.NotEnoughFunds], ShowDailySpecialOffer);
            if (ShowDailySpecialOfferCalled)
            {
                Complete(BalanceCheckResult.Failure);
                return;
            }

            // The flag alternates between checks. Example: the first short check opens the payment
            // page; if that returns false, the flag becomes true, so the next check takes the
            // popup branch instead.
            if (_gameSession.IsFeatureEnabled(GameFeature.CoinStore) && ShowNotEnoughCoinsPopup == false)
            {
                if (await BuyCoins(TransactionSourceType.SmallPopNotEnoughChips))
                {
                    // A true result from the payment page clears the flag, so the next short check
                    // opens the payment page directly again.
                    ShowNotEnoughCoinsPopup = false;
                    Complete(BalanceCheckResult.Failure);
                    return;
                }

                ShowNotEnoughCoinsPopup = true;
                Complete(BalanceCheckResult.Failure);
            }
            else
            {
                // Reached when the coin store is disabled or the flag is set. Only a completed
                // BuyMoreCoins result leads to the payment page.
                var notEnoughCoinsPopupsCommandResult = await _showOutOfCoinsPopupsCommand.ExecuteNotEnoughCoins(ViewContext, StopToken);

                if (notEnoughCoinsPopupsCommandResult.IsCompleted &&
                    notEnoughCoinsPopupsCommandResult.Result == OutOfCoinsResult.BuyMoreCoins)
                {
                    _analytics.LogEvent(() => new UserBuyActionEvent(BuyActionSource.OutOfChips,
                        ApplicationState.Machine));

                    if (await BuyCoins(TransactionSourceType.SmallPopNotEnoughChips))
                    {
                        ShowNotEnoughCoinsPopup = false;
                        Complete(BalanceCheckResult.Failure);
                        return;
                    }

                    ShowNotEnoughCoinsPopup = true;
                    Complete(BalanceCheckResult.Failure);
                    return;
                }

                // The player declined to buy, so the calculator is asked to fit the total bet to
                // the current balance. The flag is cleared so that the next check starts again
                // from the direct payment page.
                _betCalculator.AdjustTotalBetTo(_gameSession.Balance);
                ShowNotEnoughCoinsPopup = false;
                Complete(BalanceCheckResult.Failure);
            }
        }

        /// <summary>
        /// Dispatches a bubbling LobbyTutorialEvent(false) before opening the payment page. It
        /// returns the command's bool, which callers use to set or clear the not-enough-coins flag.
        /// The stop token lets a stopped controller cancel the page.
        /// </summary>
        private async Task<bool> BuyCoins(TransactionSourceType transactionSourceType)
        {
            DispatchBubblingEvent(new LobbyTutorialEvent(false));

            return await _commandFactory.Get<OpenPaymentPageCommand>()
               .Execute(this, transactionSourceType, StopToken, ApplicationState.Machine);
        }

        /// <summary>
        /// Returns false without fetching or running the command when the PiggyBank feature is
        /// disabled.
        /// </summary>
        private async Task<bool> BuyBreakPiggyBank()
        {
            if (_gameSession.IsFeatureEnabled(GameFeature.PiggyBank) == false)
            {
                return false;
            }

            return await _commandFactory.Get<BuyBreakPiggyBankCommand>().Execute(this, ApplicationState.Machine);
        }

        /// <summary>
        /// Passed to the cooldown helper as the action to run. It executes against Parent rather
        /// than this controller, unlike the payment page command.
        /// </summary>
        private Task<bool> ShowDailySpecialOffer()
        {
            return _showDailySpecialOfferCommand.Execute(Parent, StopToken);
        }

        protected override void OnStop()
        {

        }

        protected override void OnDispose()
        {

        }

        /// <summary>
        /// Passed to the cooldown helper as the action to run. The piggy panel's bool is what the
        /// helper receives.
        /// </summary>
        private Task<bool> ShowXMore() => _piggyTopPanelController.ShowXMore();
    }
}
