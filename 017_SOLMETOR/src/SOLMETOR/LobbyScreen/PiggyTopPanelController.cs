/*
 * Drives the piggy-bank area of the lobby top panel and its tooltip. OnStart sets provisional
 * flags, then InitializeInternal loads the piggy state and its payment page, seeds goal tracking
 * and recomputes the flags that every handler checks. Balance events from GameSession play coin
 * animations and may raise goal tooltips, each gated by a per-type cooldown kept in user settings.
 * A 60-second poll of the main payment page feeds a comparison of the piggy deal against the
 * nearest regular offer, which ShowXMore uses to decide whether to run its popup loop. Handlers
 * attached in OnInitialize are detached in OnDispose, and the polling and promotion hooks attached
 * in OnStart are released in OnStop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SOLMETOR.Areas.MachineScreen.UnlockGame;
using SOLMETOR.Areas.PaymentPage;
using Core;
using Core.Controllers.Infra.Events;
using DynamicConfig;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using SF.Common.Utils;
using Core.Utils;
using SF.Common.Utils.Polling;
using Evtero;
using Evtero.Ext;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.PiggyBank.Service;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using UI.Common;
using VDS.Core.Cooldown;

namespace SOLMETOR.LobbyScreen {    
    /// <summary>
    /// TopPanel and Tooltip are set from outside and must be assigned before OnInitialize runs,
    /// because that method wires their buttons and builds the Animator from Tooltip.FramePulse.
    /// </summary>
    [SkipAutoRegistration]
    public class PiggyTopPanelController : ControllerWithResultBase {
        
        public TopPanel TopPanel { get; set; }

        public Tooltip Tooltip { get; set; }

        private readonly GameSession _gameSession;
        private readonly PaymentSystem _paymentSystem;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly ViewContext.Factory _viewContextFactory;
        private readonly PiggyBankServiceApiWrapper _api;
        private readonly SessionEventAggregator _sessionEventAggregator;
        private readonly ControllerFactory _controllerFactory;
        private readonly InvisibleOverlayFactory _overlayFactory;
        private readonly UserSettingsProvider _userSettingsProvider;        
        private readonly AppEventAggregator _appEventAggregator;
        private readonly IPollingService _pollingService;

        /// <summary>
        /// True only when both piggy features are on, no load step has failed and initialization
        /// has started; most click, animation and tooltip paths return early while it is false.
        /// </summary>
        private bool _isPiggyOn;
        private PaymentPage<string> _paymentPage;
        /// <summary>
        /// Set by any failed load (piggy update, missing token, or an empty payment page); once
        /// set, SetFlags keeps _isPiggyOn false.
        /// </summary>
        private bool _loadingError;
        private bool _isCoinAnimationPlaying;
        private bool _isInitialized;
        /// <summary>
        /// Held so that a second InitializeInternal call can await the first run instead of loading
        /// again.
        /// </summary>
        private Task _initializeTask;

        /// <summary>
        /// Users below this level see the locked icon, and balance changes play no coin animation
        /// for them.
        /// </summary>
        public const int PiggyOpenLevel = 7;

        /// <summary>
        /// Spin interval between return-to-lobby tooltips, also reused as the period of the
        /// falling-coin sound.
        /// </summary>
        private const int TooltipShowSpins = 10;

        private TooltipHelper _tooltipHelper;
        private Animator _animator;
        /// <summary>
        /// Multiplied balance last shown in the tooltip; the start value of the next count-up
        /// animation.
        /// </summary>
        private double _prevBalance;
        private bool _isPiggyRefreshing;
        private bool _isPiggyFeatureOn;
        private bool _isPiggyLocked;

        private IDisposable _subscriptionSpins;

        private int _prevSpinCount;
        private bool _showTooltipOnBack;
        private IDisposable _subscriptionLevelup;

        private readonly UpdateFeaturesCommand _updateFeaturesCommand;

        private readonly UpdatePiggyCommand _updatePiggyCommand;

        /// <summary>
        /// Minimum time between two automatic shows of each trigger type; ShouldShow lets any type
        /// without an entry here through with no cooldown.
        /// </summary>
        private static readonly Dictionary<TooltipTriggerType, TimeSpan> Cooldowns = new Dictionary<TooltipTriggerType, TimeSpan> {
            {TooltipTriggerType.Common, TimeSpan.FromDays(1) },
            {TooltipTriggerType.Cap, TimeSpan.FromDays(1) },
            {TooltipTriggerType.AttributionNotFull, TimeSpan.FromMinutes(5) },
            {TooltipTriggerType.AttributionFull, TimeSpan.FromMinutes(20)}
        };

        /// <summary>
        /// Ascending goal fractions of the cap, always ending with 1. Example: a config of [25, 50,
        /// 150] keeps 25 and 50 and yields [0.25, 0.5, 1].
        /// </summary>
        private readonly List<double> _goalPercentages = new List<double>();

        
        /// <summary>
        /// Cap seen by the last FindNextGoal call; a change of cap resets goal tracking without
        /// raising a tooltip.
        /// </summary>
        private double _prevCap;

        /// <summary>
        /// Counts played coin animations so the coin sounds are awaited only on every 20th (cap) or
        /// 10th (regular) animation.
        /// </summary>
        private int _totalPiggyAnimationsCount;

        private IPollingTask<PaymentPage<string>> _updatePayments;
        /// <summary>
        /// Most recent main payment page with at least one option; a poll result that is null or
        /// has no options leaves it unchanged.
        /// </summary>
        private PaymentPage<string> _globalPaymentPage;

        /// <summary>
        /// User-settings key that persists the range index of the last popup shown by
        /// ProcessPopupsLoop across sessions.
        /// </summary>
        private const string PiggyXMoreSettingsKey = "PiggyXMoreIndex";

        /// <summary>
        /// Percentage thresholds for how much better the piggy deal is than the closest regular
        /// offer; CalculateExtraPiggyPopup maps the gain to the last threshold it exceeds.
        /// </summary>
        private static readonly float[] PiggyRanges = {
            25f,
            50f,
            100f,
            150f,
            200f
        };

        /// <summary>
        /// Gain as a fraction, so 1.5 means 150%; ShowXMore's popup receives it multiplied by 100.
        /// </summary>
        private double _precentValue;

        /// <summary>
        /// Popup cooldown when the range index equals the last shown one; the hourly cooldown below
        /// applies when it has changed.
        /// </summary>
        private static readonly TimeSpan SameSegmentCooldown = TimeSpan.FromDays(1);
        private static readonly TimeSpan ChangedSegmentCooldown = TimeSpan.FromHours(1);

        private readonly OpenPaymentPageCommand _openPaymentPageCommand;
        /// <summary>
        /// Range index of the last shown popup, read from user settings in the constructor; -1
        /// means none recorded.
        /// </summary>
        private int _prevMoreIndex = -1;
        /// <summary>
        /// Range index from the latest calculation; -1 means the gain is at most 25%, which
        /// CheckIsOnCooldown treats as always on cooldown.
        /// </summary>
        private int _currentMoreIndex = -1;
        private bool _isXMoreInitialized;
        private static readonly Random Random = new Random();
        /// <summary>
        /// Guards against re-entry while one piggy click is still being processed.
        /// </summary>
        private bool _isPiggyButtonPressed;
        private bool _isPiggyXMorePromotionOn;
        private bool _isPiggyDoubleSeedPromotionOn;
        /// <summary>
        /// Balance multiplier from the all-in promotion captured with the latest range calculation,
        /// 1.0 when that promotion is off.
        /// </summary>
        private double _promoMultiplyer;

        /// <summary>
        /// Resolves its commands once from the factory and builds the goal list from dynamic config
        /// before any view work happens.
        /// </summary>
        public PiggyTopPanelController(GameSession gameSession, PaymentSystem paymentSystem, ExecutionStrategies executionStrategies, ViewContext.Factory viewContextFactory, IDynamicConfig dynamicConfig, PiggyBankServiceApiWrapper api, SessionEventAggregator sessionEventAggregator, ControllerFactory controllerFactory, InvisibleOverlayFactory overlayFactory, UserSettingsProvider userSettingsProvider, AppEventAggregator appEventAggregator, IPollingService pollingService, CommandFactory commandFactory) {
            _gameSession = gameSession;
            _paymentSystem = paymentSystem;
            _executionStrategies = executionStrategies;
            _viewContextFactory = viewContextFactory;
            _api = api;
            _sessionEventAggregator = sessionEventAggregator;
            _controllerFactory = controllerFactory;
            _overlayFactory = overlayFactory;
            _userSettingsProvider = userSettingsProvider;
            _appEventAggregator = appEventAggregator;
            _pollingService = pollingService;
            _updateFeaturesCommand = commandFactory.Get<UpdateFeaturesCommand>();
            _updatePiggyCommand = commandFactory.Get<UpdatePiggyCommand>();
            _openPaymentPageCommand = commandFactory.Get<OpenPaymentPageCommand>();

            List<object> goals;
            // Only int entries below 100 are kept, turned into fractions and sorted; 1 is appended
            // whether or not the config key exists.
            if (dynamicConfig.TryGet("piggy_bank:goals", out goals)) {
                _goalPercentages.AddRange(goals.OfType<int>().Where(item => item < 100).Select(v => v / 100.0).OrderBy(v => v));
            }
            _goalPercentages.Add(1);
            // Restores the last shown popup range so the first CheckIsOnCooldown can tell a
            // same-segment case from a changed one.
            _prevMoreIndex = _userSettingsProvider.GetProperty(PiggyXMoreSettingsKey, -1);
        }

        protected override void OnInitialize() {            
            // Both session subscriptions are weak on this controller and are disposed in
            // OnDispose; a level-up reloads the piggy because crossing PiggyOpenLevel changes the
            // locked state.
            _subscriptionSpins = _sessionEventAggregator.CompleteSpinsCount.WeakSubscribe(this, OnSpinComplete);
            _subscriptionLevelup = _sessionEventAggregator.LevelUp.WeakSubscribe(this, (c, v) => { RefreshPiggyBank();});
            _animator = new Animator(Tooltip.FramePulse);
            _gameSession.PiggyBankBalanceChanged += OnPiggyBankBalanceChanged;
            // Both balance events run the same handler, so a "not changed" update still plays the
            // animation and refreshes the button.
            _gameSession.PiggyBankBalanceNotChanged += OnPiggyBankBalanceChanged;

            SetViewContext(_viewContextFactory(TopPanel, nameof(PiggyTopPanelController)));

            TopPanel.PiggyButton.Clicked += PiggyButtonOnClicked;
            Tooltip.SalesButton.Clicked += SalesButtonOnClicked;
            Tooltip.BreakButton.Clicked += PiggyBreakButtonOnClicked;
        }

        private void SalesButtonOnClicked() {
            // A second press while the tooltip animates closes it; otherwise the promotion tooltip
            // opens, ignoring its cooldown.
            if (_tooltipHelper.IsAnimating) {
                _tooltipHelper.ForceClose();
            } else {
                ShowTooltip(_isPiggyXMorePromotionOn ? TooltipTriggerType.PiggyAllIn : TooltipTriggerType.PiggyBreak, true); 
            }
        }

        /// <summary>
        /// Item1 is the running spin count; the tooltip flag is raised once per 10 spins. Example:
        /// with _prevSpinCount 0, counts 10 and 20 raise it, while count 15 does not.
        /// </summary>
        private void OnSpinComplete(ControllerWithResultBase piggyTopPanelController, Tuple<int, int> spinCountInfo) {
            if (_prevSpinCount + TooltipShowSpins <= spinCountInfo.Item1) {
                _prevSpinCount = spinCountInfo.Item1;
                _showTooltipOnBack = true;
            }
        }

        /// <summary>
        /// Relies on _tooltipHelper, which InitializeInternal creates. A pending flag survives
        /// while a tooltip is animating and is cleared only after a show attempt, which may still
        /// be blocked by cooldown.
        /// </summary>
        public void ShowTooltipOnReturnToLobby() {
            if (_showTooltipOnBack && !_tooltipHelper.IsAnimating) {
                // Promotion tooltips take precedence over the cap and common ones; a cap of zero
                // never counts as full.
                if (_gameSession.PiggyBankCap > 0 && _gameSession.PiggyBankBalance >= _gameSession.PiggyBankCap) {
                    ShowTooltip(_isPiggyXMorePromotionOn ? TooltipTriggerType.PiggyAllIn : _isPiggyDoubleSeedPromotionOn ? TooltipTriggerType.PiggyBreak : TooltipTriggerType.Cap, false);
                } else {
                    ShowTooltip(_isPiggyXMorePromotionOn ? TooltipTriggerType.PiggyAllIn : _isPiggyDoubleSeedPromotionOn ? TooltipTriggerType.PiggyBreak : TooltipTriggerType.Common, false);
                }
                _showTooltipOnBack = false;
            }
        }

        private void PiggyButtonOnClicked() {
            PiggyButtonOnClickedAction();
        }

        private void PiggyBreakButtonOnClicked() {
            PiggyButtonOnClickedAction(true, TransactionSourceType.Breakthrough);
        }

        /// <summary>
        /// async void click entry; the finally block clears the guard even if processing throws, so
        /// later clicks keep working.
        /// </summary>
        private async void PiggyButtonOnClickedAction(bool startPayment = false, TransactionSourceType transactionSourceType = TransactionSourceType.Offer) {
            if (_isPiggyButtonPressed) {
                return;
            }
            _isPiggyButtonPressed = true;
            try {
                await ProcessPiggyButtonClick(startPayment, transactionSourceType);
            }
            finally {
                _isPiggyButtonPressed = false;
            }
        }

		/// <summary>
		/// Clicks are ignored during a refresh. When unlocked, the purchase flow opens; when locked
		/// or under maintenance, a click toggles the matching tooltip. Nothing happens when the
		/// piggy feature is off.
		/// </summary>
		private async Task ProcessPiggyButtonClick(bool startPayment = false, TransactionSourceType transactionSourceType = TransactionSourceType.Offer) {
            if (_isPiggyRefreshing) {
                return;
            }
			_appEventAggregator.UISound.OnNext("spin_click");
            if (_isPiggyOn) {
                if (_isPiggyLocked) {
                    if (_tooltipHelper.IsAnimating) {
                        _tooltipHelper.ForceClose();
                    } else {
                        _tooltipHelper.Show(TooltipTriggerType.Locked);
                    }
                } else {
                    await ProcessBuyPiggyBank(startPayment, transactionSourceType);
                }
            } else if (_isPiggyFeatureOn) {
                if (_tooltipHelper.IsAnimating) {
                    _tooltipHelper.ForceClose();
                } else {
                    _tooltipHelper.Show(TooltipTriggerType.Maintenance);
                }
            }
        }

        /// <summary>
        /// Does nothing without a loaded payment page. A locked view context is used only when not
        /// starting a payment straight away, and a completed controller means the balance may have
        /// changed, so the piggy is reloaded.
        /// </summary>
        public async Task ProcessBuyPiggyBank(bool startPayment = false, TransactionSourceType transactionSourceType = TransactionSourceType.Offer, bool useLockedContext = true) {
            if (!_isPiggyOn || _isPiggyLocked || _paymentPage == null) {
                return;
            }
            var controller = await this.CreateAndAddController<BuyPiggyBankController, bool>(_controllerFactory, _overlayFactory, c => {
                c.PaymentPage = _paymentPage;
                c.IsPayment = startPayment;
                c.TransactionSourceType = transactionSourceType;
            }, useLockedContext: !startPayment && useLockedContext);
            if (controller.IsCompleted) {
                RefreshPiggyBank();
            }
        }

        /// <summary>
        /// Load order matters: the piggy update sets _prevBalance, the payment page decides
        /// _loadingError, and FindNextGoal then records the current cap and goal as the baseline.
        /// Its result is discarded, so no tooltip appears for the state at startup.
        /// </summary>
        private async Task InitializeInternal() {
            if (_isInitialized) {
                await _initializeTask;
                return;
            }
            _isInitialized = true;
            _tooltipHelper = new TooltipHelper(Tooltip);
            await RefreshPiggyBankInternal();
            await RefreshPaymentPage();
            FindNextGoal();
            SetFlags();
            // If the controller was stopped during loading, it completes here with no result.
            if (StopToken.IsCancellationRequested) {
                Complete(Unit.Nothing);
            }
        }

        /// <summary>
        /// Flags form a chain: locked implies on, and on implies feature on. While _isInitialized
        /// is false (as in the first call from OnStart), _isPiggyOn stays false, so the button
        /// shows maintenance until loading ends.
        /// </summary>
        private void SetFlags() {
            _isPiggyFeatureOn = _gameSession.Features.Contains(GameFeature.Piggy) && _gameSession.Features.Contains(GameFeature.PiggyMenu);
            _isPiggyOn = _isPiggyFeatureOn && !_loadingError && _isInitialized;
            _isPiggyLocked = _isPiggyOn && _gameSession.UserInfo.level < PiggyOpenLevel;
        }

        /// <summary>
        /// Without the Piggy feature no token is requested, so the page counts as a loading error.
        /// The page request runs under an exception-ignoring strategy, and a null or option-less
        /// page also marks the error, which is what lets later code index options[0] whenever
        /// _isPiggyOn is true.
        /// </summary>
        private async Task RefreshPaymentPage() {
            string token;
            if (_gameSession.IsFeatureEnabled(GameFeature.Piggy)) {
                token = await _api.GetPiggyBankPaymentToken();
            } else {
                token = null;
            }
            if (token == null) {
                _loadingError = true;
                return;
            }
            _paymentPage = await
                    Exec.AsyncBlock(async () => {
                        return await _paymentSystem.GetPaymentPage<string>(PaymentPageType.PiggyBank,
                            new[] { new KeyValuePair<string, string>("token", token) },
                            ViewContext, StopToken);
                    })
                    .With(func => _executionStrategies.IgnoreException<Exception, PaymentPage<string>>(func))
                    .Build();
            if (_paymentPage == null || _paymentPage.options == null || _paymentPage.options.Count == 0) {
                _loadingError = true;
            }
        }

        private double _nextGoal;

        /// <summary>
        /// Scans the goals up to the first one the balance has not reached. Example: goals [0.25,
        /// 0.5, 1], cap 1000 and balance 600 give currentGoal 1000 and prevGoal 0.5. A new cap only
        /// records the baseline; reaching a new goal raises AttributionNotFull, skipping cooldown
        /// when prevGoal is the last goal below 1. A balance at or above cap gives prevGoal 1 and
        /// AttributionFull.
        /// </summary>
        private TriggerResult FindNextGoal() {
            var balance = _gameSession.PiggyBankBalance;
            var currentGoal = 0.0;
            var prevGoal = 0.0;
            foreach (var multiplier in _goalPercentages) {
                currentGoal = _gameSession.PiggyBankCap * multiplier;
                if (balance < currentGoal) {
                    break;
                }
                prevGoal = multiplier;
            }
            // When the cap changes, goal crossings are not reported for that call; the new cap and
            // goal become the baseline.
            if (Math.Abs(_prevCap - _gameSession.PiggyBankCap) > double.Epsilon) {
                _prevCap = _gameSession.PiggyBankCap;
                _nextGoal = currentGoal;
                return new TriggerResult(false, TooltipTriggerType.Empty);
            }
            _prevCap = _gameSession.PiggyBankCap;
            if (Math.Abs(_nextGoal - currentGoal) > double.Epsilon) {
                _nextGoal = currentGoal;
                return new TriggerResult(true, TooltipTriggerType.AttributionNotFull, _goalPercentages.Count > 1 && Math.Abs(_goalPercentages[_goalPercentages.Count - 2] - prevGoal) < double.Epsilon);
            }
            // While the balance stays between the last sub-cap goal and the cap, each call keeps
            // reporting AttributionNotFull with the cooldown skipped.
            if (_goalPercentages.Count > 1 && Math.Abs(_goalPercentages[_goalPercentages.Count - 2] - prevGoal) < double.Epsilon) {
                return new TriggerResult(true, TooltipTriggerType.AttributionNotFull, true);
            }
            if (prevGoal >= 1) {
                return new TriggerResult(true, TooltipTriggerType.AttributionFull);
            }
            return new TriggerResult(false, TooltipTriggerType.Empty);
        }

        /// <summary>
        /// async void handler. _isCoinAnimationPlaying drops balance events that arrive during an
        /// animation instead of queueing them; the button state is still refreshed after each
        /// handled event.
        /// </summary>
        private async void OnPiggyBankBalanceChanged() {
            if (_isPiggyRefreshing || _isCoinAnimationPlaying || !_isPiggyOn) {
                return;
            }
            _isCoinAnimationPlaying = true;            
            if (_gameSession.UserInfo.level >= PiggyOpenLevel) {
                var result = FindNextGoal();
                if (result.IsActive) {
                    // Any open tooltip is asked to hide before the goal tooltip is shown.
                    DispatchBubblingEvent(new HideTooltipEvent());
                    ShowTooltip(result.TriggerType, result.IsSkipCooldown);
                }
                Tooltip.DataModel.WasCoins = _gameSession.PiggyBankBalance.ToCommaSeparatedString();

                // At or above a nonzero cap, the cap animation plays and the tooltip jumps
                // straight to the multiplied balance; _prevBalance is not updated on this path.
                if (_gameSession.PiggyBankCap > 0 && _gameSession.PiggyBankBalance >= _gameSession.PiggyBankCap) {
                    await Task.WhenAll(
                        Task.Run(async () => {
                            if (_totalPiggyAnimationsCount%20 == 0) {
                                await TopPanel.PiggyButton.WaitForObjectEvent("start_piggy_blocked_coin_sound");
                            }
                        }),
                        TopPanel.PiggyButton.WaitForAnimationComplete("balance_cap_piggy"));
                    Tooltip.DataModel.Coins = _gameSession.PiggyBankBalanceMultiplyed.ToCommaSeparatedString();
                    _tooltipHelper.PlayExtraAnimation();
                } else {
                    await Task.WhenAll(
                        Task.Run(async () => {
                            // The sound wait runs alongside the animation wait. Example: with the
                            // counter at 0 or 10 the falling-coin sound event is awaited; for 1 to
                            // 9 only the animation is.
                            if (_totalPiggyAnimationsCount%TooltipShowSpins == 0) {
                                await TopPanel.PiggyButton.WaitForObjectEvent("start_piggy_falling_coin_sound");
                            }
                        }),
                        TopPanel.PiggyButton.WaitForAnimationComplete("balance_piggy"));
                    // Any running count-up is stopped before a new one starts from _prevBalance; a
                    // falling or equal balance is set directly without animating.
                    _animator.InterruptAction();
                    if (_prevBalance < _gameSession.PiggyBankBalanceMultiplyed) {
                        _animator.LinearInterpolationWithDone(500f, (float)_prevBalance, (float)_gameSession.PiggyBankBalanceMultiplyed, f => Tooltip.DataModel.Coins = f.ToCommaSeparatedString(), done: () => _tooltipHelper.PlayExtraAnimation());
                    } else {
                        Tooltip.DataModel.Coins = _gameSession.PiggyBankBalanceMultiplyed.ToCommaSeparatedString();
                        _tooltipHelper.PlayExtraAnimation();
                    }
                    _prevBalance = _gameSession.PiggyBankBalanceMultiplyed;
                }
                ++_totalPiggyAnimationsCount;
            }
            SetPiggyButtonState();
            _isCoinAnimationPlaying = false;
        }

        private void ShowTooltip(TooltipTriggerType triggerType, bool skipCooldown) {
            // An animating tooltip blocks new ones, and the cooldown start time is stored only
            // when the tooltip is actually shown.
            if (!_tooltipHelper.IsAnimating && ShouldShow(triggerType, skipCooldown)) {
                ShowTooltipInternal(triggerType);
            }
        }

        private void ShowTooltipInternal(TooltipTriggerType triggerType) {
            CooldownHelper.SetCurrentCooldownTime(_userSettingsProvider, triggerType);
            _tooltipHelper.Show(triggerType);
        }        

        /// <summary>
        /// Passes when the cooldown is skipped, the type has no cooldown entry, or enough local
        /// time has passed. Example: AttributionNotFull last shown at 12:00 can show again after
        /// 12:05.
        /// </summary>
        private bool ShouldShow(TooltipTriggerType triggerType, bool skipCooldown) {
            return skipCooldown ||
                   !Cooldowns.ContainsKey(triggerType) ||
                   (CooldownHelper.GetPreviousCooldownTime(_userSettingsProvider, triggerType) +
                    Cooldowns[triggerType] < DateTime.Now);
        }

        /// <summary>
        /// The provisional flag and panel pass shows a placeholder state while InitializeInternal
        /// loads; the same steps run again afterwards with real data.
        /// </summary>
        protected override async void OnStart() {
            // Polls the main payment page every 60 seconds; each result reaches
            // OnPaymentPageUpdated through DataUpdated.
            _updatePayments = _pollingService.CreatePollingTask(TimeSpan.FromSeconds(60), token => UpdatePayments().WithCancellation(StopToken));
            _updatePayments.DataUpdated += OnPaymentPageUpdated;
            _gameSession.PromotionsChanged += GameSessionOnPromotionsChanged;
            SetPromotionVariables();
            SetFlags();
            SetPanelState();
            SetPiggyButtonState();
            _initializeTask = InitializeInternal();
            await _initializeTask;
            if (StopToken.IsCancellationRequested) {
                Complete(Unit.Nothing);
                return;
            }
            // After loading, panel, button and tooltip values are applied again from the final
            // flags.
            SetPanelState();
            SetPiggyButtonState();
            SetTooltipValues();
        }

        private void SetPromotionVariables() {
            _isPiggyXMorePromotionOn = _gameSession.Promotions.IsEnabled(GamePromotion.PiggyAllIn);
            _isPiggyDoubleSeedPromotionOn = _gameSession.Promotions.IsEnabled(GamePromotion.PiggyInSeed);
        }

        /// <summary>
        /// Promotion changes update the tooltip coin texts and the panel modes; the multiplied
        /// balance comes from the session itself.
        /// </summary>
        private void GameSessionOnPromotionsChanged() {
            SetPromotionVariables();
            if (Tooltip != null) {
                Tooltip.DataModel.Coins = _gameSession.PiggyBankBalanceMultiplyed.ToCommaSeparatedString();
                Tooltip.DataModel.WasCoins = _gameSession.PiggyBankBalance.ToCommaSeparatedString();
            }
            SetPanelState();
        }

        private void OnPaymentPageUpdated() {
            var globalPaymentPage = _updatePayments.GetData().Result;
            if (globalPaymentPage != null && globalPaymentPage.options != null && globalPaymentPage.options.Count > 0) {
                _globalPaymentPage = globalPaymentPage;
                CalculateExtraPiggyPopup();
            }
        }

        /// <summary>
        /// Compares coins per unit of cost. Example: balance 10000, no promotion and piggy cost 2
        /// give 5000; the closest offer, cost 2 for 4000 coins, gives 2000; the gain is 5000/2000-1
        /// = 1.5, i.e. 150%, which exceeds 25, 50 and 100 but not 150, so the range index is 2.
        /// </summary>
        private void CalculateExtraPiggyPopup() {
            if (_paymentPage == null || _globalPaymentPage == null) {
                return;
            }
            if (_paymentPage.options == null || _paymentPage.options.Count == 0) {
                return;
            }
            // The first option of the piggy page is treated as the piggy purchase, here and in
            // SetTooltipValues.
            var piggyItem = _paymentPage.options[0];
            var closestOptionToPiggy = FindClosestOption(piggyItem);
            var promoMultiplier = 1.0;
            if (_gameSession.Promotions.IsEnabled(GamePromotion.PiggyAllIn)) {
                promoMultiplier = 1 +
                                  _gameSession.Promotions.GetData<PiggyMoreCoinsData>(GamePromotion.PiggyAllIn)
                                              .coinsPercentage/100.0;
            }
            var diffPiggyCost = _gameSession.PiggyBankBalance*promoMultiplier / piggyItem.cost;
            var priceForOneCoin = closestOptionToPiggy.quantity/closestOptionToPiggy.cost;
            var percentsDifferent = diffPiggyCost / priceForOneCoin - 1;

            var rangeIndex = -1;
            for (var i = 0; i < PiggyRanges.Length; i++) {
                if (PiggyRanges[i] < percentsDifferent*100) {
                    rangeIndex = i;
                }
            }
            _promoMultiplyer = promoMultiplier;
            _currentMoreIndex = rangeIndex;
            _precentValue = percentsDifferent;
            _isXMoreInitialized = true;
        }

        /// <summary>
        /// Picks the option whose cost is nearest to the piggy cost. Only a strictly smaller
        /// difference replaces the current choice, so on ties the first option of the page wins.
        /// </summary>
        private Option<string> FindClosestOption(Option<string> piggyItem) {
            var closestOption = _globalPaymentPage.options.First();
            var minDiff = Math.Abs(piggyItem.cost - closestOption.cost);
            foreach (var option in _globalPaymentPage.options.OrderBy(opt => opt.cost).ToList()) {
                var diff = Math.Abs(piggyItem.cost - option.cost);
                if (diff < minDiff) {
                    closestOption = option;
                    minDiff = diff;
                }
            }
            return closestOption;
        }

        /// <summary>
        /// Requests the main payment page with no extra parameters; exceptions are swallowed by the
        /// same strategy used for the piggy page.
        /// </summary>
        private async Task<PaymentPage<string>> UpdatePayments() {
            return await
                    Exec.AsyncBlock(async () => {
                        return await _paymentSystem.GetPaymentPage<string>(PaymentPageType.MainPage, new KeyValuePair<string, string>[0], ViewContext, StopToken);
                    })
                    .With(func => _executionStrategies.IgnoreException<Exception, PaymentPage<string>>(func))
                    .Build();
        }

        /// <summary>
        /// Safe to index options[0] here because _isPiggyOn implies the payment page loaded with at
        /// least one option.
        /// </summary>
        private void SetTooltipValues() {
            if (_isPiggyOn) {
                Tooltip.DataModel.Coins = _gameSession.PiggyBankBalance.ToCommaSeparatedString();
                Tooltip.DataModel.Price = _paymentPage.options[0].cost
                                              .ToCommaSeparatedStringWithFractional();
            }
        }

        /// <summary>
        /// async void and re-entrant calls are dropped. Features are updated first, since SetFlags
        /// reads them; while _isPiggyRefreshing is true, clicks, balance animations and ShowXMore
        /// are all skipped.
        /// </summary>
        public async void RefreshPiggyBank() {
            if (_isPiggyRefreshing) {
                return;
            }
            _isPiggyRefreshing = true;
            await _updateFeaturesCommand.Execute(GameFeature.Piggy, GameFeature.PiggyMenu);
            await RefreshPiggyBankInternal();
            await RefreshPaymentPage();
            SetFlags();
            SetPanelState();
            SetPiggyButtonState();
            _isPiggyRefreshing = false;            
        }

        /// <summary>
        /// A successful update moves the animation baseline to the new multiplied balance, so the
        /// next coin animation does not count up over already-shown coins.
        /// </summary>
        private async Task RefreshPiggyBankInternal() {            
            var result = await _updatePiggyCommand.Execute();
            if (result) {
                _prevBalance = _gameSession.PiggyBankBalanceMultiplyed;
            } else {
                _loadingError = true;
            }            
        }

        /// <summary>
        /// The cap icon needs a nonzero cap, matching the cap checks elsewhere; with the feature
        /// off the icon is left untouched.
        /// </summary>
        private void SetPiggyButtonState() {
            if (_isPiggyOn) {
                if (!_isPiggyLocked) {
                    if (_gameSession.PiggyBankCap > 0 && _gameSession.PiggyBankBalance >= _gameSession.PiggyBankCap) {
                        TopPanel.Modes_PiggyIcon_CapPiggy();
                    } else {
                        TopPanel.Modes_PiggyIcon_RegularPiggy();
                    }
                } else {
                    TopPanel.Modes_PiggyIcon_LockPiggy();
                }
            } else if (_isPiggyFeatureOn) {
                TopPanel.Modes_PiggyIcon_MaintenancePiggy();
            }
        }

        /// <summary>
        /// Releases only what OnStart created; the handlers from OnInitialize stay attached until
        /// OnDispose.
        /// </summary>
        protected override void OnStop() {
            _gameSession.PromotionsChanged -= GameSessionOnPromotionsChanged;
            _updatePayments.DataUpdated -= OnPaymentPageUpdated;
            _updatePayments.Dispose();
        }

        protected override void OnDispose() {
            _subscriptionSpins.Dispose();
            _subscriptionLevelup.Dispose();
            _animator.Dispose();
            _gameSession.PiggyBankBalanceChanged -= OnPiggyBankBalanceChanged;
            _gameSession.PiggyBankBalanceNotChanged -= OnPiggyBankBalanceChanged;

            TopPanel.PiggyButton.Clicked -= PiggyButtonOnClicked;
            Tooltip.SalesButton.Clicked -= SalesButtonOnClicked;
            Tooltip.BreakButton.Clicked -= PiggyBreakButtonOnClicked;
        }

        /// <summary>
        /// With the feature on, the all-in promotion takes precedence over the double-seed one;
        /// with it off, the panel switches to a mode chosen by IsTrsEnabled.
        /// </summary>
        public void SetPanelState() {
            if (_isPiggyFeatureOn) {
                TopPanel.Modes_PiggyOn();
                Tooltip.Modes_RightLabelContainer_PiggyOn();
                if (_isPiggyXMorePromotionOn) {
                    Tooltip.Modes_PiggyContainer_PiggySaleShow();
                    Tooltip.DataModel.Percent = _gameSession.Promotions.GetData<PiggyMoreCoinsData>(GamePromotion.PiggyAllIn).coinsPercentage.ToCommaSeparatedString();
                } else if (_isPiggyDoubleSeedPromotionOn) {
                    Tooltip.Modes_PiggyContainer_PiggyDoubleSeedShow();
                    Tooltip.DataModel.Seed = _gameSession.Promotions.GetData<PiggySeedData>(GamePromotion.PiggyInSeed).multiplier.ToCommaSeparatedString();
                } else {
                    Tooltip.Modes_PiggyContainer_PiggySaleHide();
                }
            } else {
                if (_gameSession.IsTrsEnabled) {
                    TopPanel.Modes_TrsOn();
                } else {
                    TopPanel.Modes_TrsOff();
                }
                Tooltip.Modes_RightLabelContainer_PiggyOff();
            }            
        }

        /// <summary>
        /// Returns true only when the popup loop ran. Requires a completed range calculation, an
        /// unlocked and idle piggy, the PiggyAllIn feature, and the popup cooldown to be over.
        /// </summary>
        public async Task<bool> ShowXMore() {
            if (!_isXMoreInitialized || StopToken.IsCancellationRequested) {
                return false;
            }
            if (_isPiggyLocked 
                || _isPiggyRefreshing 
                || !_gameSession.IsFeatureEnabled(GameFeature.PiggyAllIn) 
                || !_isPiggyOn 
                || _paymentPage == null 
                || CheckIsOnCooldown()) {
                return false;
            }
            if (StopToken.IsCancellationRequested) {
                return false;
            }
            
            try {
                // Lobby volume is lowered for the popup and restored in finally, even if the loop
                // throws or stops early.
                _appEventAggregator.SetLobbySoundVolume.OnNext(0.2f);
                await ProcessPopupsLoop();
                return true;
            }
            finally {
                _appEventAggregator.SetLobbySoundVolume.OnNext(1f);
            }            
        }

        /// <summary>
        /// One random value is drawn per call and shared by every popup in the loop. Choosing the
        /// payment page opens it in a child view context and then shows the popup again; the loop
        /// ends on any other result.
        /// </summary>
        private async Task ProcessPopupsLoop() {
            IViewContext innerViewContext = null;
            var randomV = Random.NextDouble();
            PiggyIsMoreResult result = PiggyIsMoreResult.None;
            do {
                var controllerResult = await this.CreateAndAddController<PiggyIsMoreController, PiggyIsMoreResult>(_controllerFactory, _overlayFactory, c => {
                    c.PaymentPage = _paymentPage;
                    c.Amount = _precentValue * 100;
                    c.Multiplyer = _promoMultiplyer;
                    c.RandomValue = randomV;
                });
                _appEventAggregator.SetLobbySoundVolume.OnNext(0.2f);
                // The result changes only when the popup controller completes.
                if (controllerResult.IsCompleted) {
                    result = controllerResult.Result;
                }
                if (StopToken.IsCancellationRequested) {
                    return;
                }
                if (result == PiggyIsMoreResult.PaymentPage) {
                    try {
                        // The child context is disposed in finally even if the payment page
                        // command throws.
                        innerViewContext = ViewContext.CreateChild(StopToken);
                        await _openPaymentPageCommand.Execute(this, TransactionSourceType.Offer, StopToken, innerViewContext: innerViewContext);
                    } finally {

                        if (innerViewContext != null) {
                            innerViewContext.Dispose();
                        }
                    }
                    innerViewContext = null;
                    // Volume is lowered again, as after each popup.
                    _appEventAggregator.SetLobbySoundVolume.OnNext(0.2f);
                }
            } while (result == PiggyIsMoreResult.PaymentPage);
            if (StopToken.IsCancellationRequested) {
                return;
            }
            // A stopped controller skips this bookkeeping. Otherwise the show time and range index
            // are saved so CheckIsOnCooldown can pick the same-segment or changed-segment
            // cooldown.
            CooldownHelper.SetCurrentCooldownTime(_userSettingsProvider, PiggyMoreCooldown.Default);
            _userSettingsProvider.GetProperty(PiggyXMoreSettingsKey, -1).Value = _currentMoreIndex;
            _prevMoreIndex = _currentMoreIndex;

            // Choosing break goes straight to the purchase flow with payment started.
            if (result == PiggyIsMoreResult.PiggyBreak) {
                await ProcessBuyPiggyBank(true, TransactionSourceType.PiggyXMore);
            }
        }

        /// <summary>
        /// Example: last popup at 10:00 with index 2; index 2 again is blocked until 10:00 the next
        /// day, while index 3 is allowed after 11:00. A negative index always counts as on
        /// cooldown.
        /// </summary>
        private bool CheckIsOnCooldown() {
            if (_currentMoreIndex < 0) {
                return true;
            }
            var timeSpan = _currentMoreIndex == _prevMoreIndex ? SameSegmentCooldown : ChangedSegmentCooldown;
            if (CooldownHelper.GetPreviousCooldownTime(_userSettingsProvider, PiggyMoreCooldown.Default) + timeSpan < DateTime.Now) {
                return false;
            }
            return true;
        }
    }
}
