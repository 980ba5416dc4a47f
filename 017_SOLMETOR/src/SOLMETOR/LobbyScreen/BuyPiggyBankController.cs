/*
 * Shows the piggy-bank purchase popup, runs the store payment for it and reports whether a
 * purchase went through. OnStart loads the piggy state from the server and fills the view through
 * SetValues, which picks a billboard mode from the active promotion and computes Coins. The
 * payment flow starts either from the break button or, when IsPayment is set, alongside the
 * popup's appearance. On a verified purchase the break animation plays, Coins is added to the
 * session balance and the popup closes. Shared flags _piggyBought and _isFull tie these steps
 * together, and PaymentPage must be set before initialization.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Communicator.Core;
using Core.UI;
using SOLMETOR.Areas.EarthQuake;
using Ext.piggy.BreakScreen;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using static Evtero.Utils.Tweeners;
using SF.Common;
using SF.Common.Controllers.Infra;
using BRITEVEX.Machines.Tournamania.Controllers;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using SF.Common.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics.FbEvent;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Payments;
using BRITEVEX.Shared.Payments.Controller;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.PiggyBank.Service;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using InAppPurchases;


namespace SOLMETOR.LobbyScreen
{
    /// <summary>
    /// The result is _piggyBought, so it is true only after a verified purchase has started the
    /// break sequence; a failed piggy load completes with false before anything is shown.
    /// </summary>
    public class BuyPiggyBankController : ControllerWithResultBase<bool>
    {        
        private readonly UIFactory _uiFactory;
        private readonly PiggyBankServiceApiWrapper _api;
        private readonly Navigator _navigator;
        private readonly NavigationStack _navigationStack;
        private readonly IOverlayFactory _overlayFactory; 
        private readonly InvisibleOverlayFactory _invisibleOverlayFactory;  
        private readonly Game _game;
        private readonly GameSession _gameSession;
        private readonly AppEventAggregator _appEventAggregator;    
        private readonly SessionEventAggregator _sessionEventAggregator;
        private readonly IFbEventLogger _fbEventLogger;
        private readonly PaymentFlow _paymentFlow;
        private readonly PaymentSystem _paymentSystem;
        private readonly PaymentPopups _paymentPopups;

        private readonly ITournamaniaPanelView _tournamaniaPanelView;

        private PiggyBank _piggyBank;
        private PopupContract<Unit> _popup;

        /// <summary>
        /// Hook held while the benefits tooltip is open; cancelling it, by touch or by the timer,
        /// hides the tooltip.
        /// </summary>
        private TouchHook _infoTh;

        /// <summary>
        /// Loaded in OnStart and read by SetValues for balance and cap.
        /// </summary>
        private BRITEVEX.Shared.API.Model.PiggyBank.GetPiggyBankResponse _piggy;

        private GameTimer _timer;

        /// <summary>
        /// Set at the start of the break sequence so later promotion changes no longer alter Coins
        /// or the view.
        /// </summary>
        private bool _piggyBought = false;
        /// <summary>
        /// True when a positive cap is set and the balance has reached it, which switches every
        /// billboard to its cap variant.
        /// </summary>
        private bool _isFull = false;

        public bool IsPayment { get; set; }

        /// <summary>
        /// Amount credited to the session balance on success; recomputed by SetValues on each
        /// promotion change.
        /// </summary>
        public double Coins { get; set; }

        #region CloseTooltipCooldown
        /// <summary>
        /// Duration handed to the GameTimer that auto-closes the benefits tooltip.
        /// </summary>
        private const float CloseTooltipCooldown = 8000;
        #endregion CloseTooltipCooldown

        /// <summary>
        /// Only options[0] is used, for display, the payment and the transaction, so the page needs
        /// at least one option before OnInitialize runs.
        /// </summary>
        public PaymentPage<string> PaymentPage { get; set; }
        public TransactionSourceType TransactionSourceType { get; set; }

        public BuyPiggyBankController(
            UIFactory uiFactory,
            PiggyBankServiceApiWrapper api,
            Navigator navigator,
            NavigationStack navigationStack,
            IOverlayFactory overlayFactory,
            InvisibleOverlayFactory invisibleOverlayFactory,
            Game game,
            GameSession gameSession,
            AppEventAggregator appEventAggregator,
            SessionEventAggregator sessionEventAggregator,
            IFbEventLogger fbEventLogger,
            PaymentFlow paymentFlow,
            PaymentSystem paymentSystem,
            PaymentPopups paymentPopups,
            ITournamaniaPanelView tournamaniaPanelView)
        {
            _uiFactory = uiFactory;
            _api = api;
            _navigator = navigator;
            _navigationStack = navigationStack;
            _overlayFactory = overlayFactory;
            _invisibleOverlayFactory = invisibleOverlayFactory;            
            _game = game;
            _gameSession = gameSession;            
            _appEventAggregator = appEventAggregator;            
            _sessionEventAggregator = sessionEventAggregator;
            _fbEventLogger = fbEventLogger;
            _paymentFlow = paymentFlow;
            _paymentSystem = paymentSystem;
            _paymentPopups = paymentPopups;
            _tournamaniaPanelView = tournamaniaPanelView;
        }

        /// <summary>
        /// Builds the popup view, wires its three commands and shows price and status from the
        /// first payment option.
        /// </summary>
        protected override void OnInitialize()
        {            
            _piggyBank = _uiFactory.CreateAndInitialize<PiggyBank>();
            _popup = new PopupContract<Unit>(_piggyBank);

            _piggyBank.CloseCommand += ClosePopup;

            _piggyBank.TellmemoreCommand += InfoButtonClick;
            _piggyBank.BreakCommand += BuyBreakPiggyBank;

            _piggyBank.DataModel.Price = PaymentPage.options[0].cost.ToCommaSeparatedStringWithFractional();
            _piggyBank.DataModel.Status = PaymentPage.options[0].srPoints.ToCommaSeparatedString();
        }

        private void ClosePopup()
        {            
            _popup.DoClose(Unit.Nothing);
        }

        /// <summary>
        /// Event handler for the break button: plays the click sound, then runs the full payment
        /// flow.
        /// </summary>
        private async void BuyBreakPiggyBank()
        {
            _appEventAggregator.UISound.OnNext("spin_click");
            await StartPaymentFlow();
        }

        /// <summary>
        /// Runs in two stages, each behind a visible overlay: first a payment token is fetched, and
        /// an empty or null token shows the failure popup and stops; then the store purchase runs,
        /// and its status decides logging and follow-up.
        /// </summary>
        private async Task StartPaymentFlow()
        {
            // Skips the flow once the controller is stopping, e.g. when the popup closed before a
            // delayed call.
            if (StopToken.IsCancellationRequested) return;

            string token;
            using (var fadeAnimation = _overlayFactory.Show(ViewContext))
            {
                token = await _api.GetPiggyBankPaymentToken();
                if (string.IsNullOrEmpty(token))
                {
                    await _paymentPopups.ShowPurchaseFailedPopup(this);
                    return;
                }
            }

            var option = PaymentPage.options[0];
            PaymentFlowResult paymentResult;
            using (var fadeAnimation = _overlayFactory.Show(ViewContext))
            {
                _fbEventLogger.InitiatedCheckout(option.cost, "USD", "");
                paymentResult = await _paymentFlow.Buy(
                    PaymentType.WalletPiggyBank,
                    option.mobileProductName,
                    option.cost,
                    () => _paymentSystem.CreateTransaction(
                        PaymentType.WalletPiggyBank,
                        option.mobileProductName,
                        option.cost,
                        PaymentPage.pageId,
                        option.optionId,
                        TransactionSourceType,
                        new[] { new KeyValuePair<string, string>("token", token) }));
            }

            // Every non-success status listed logs a cancelled purchase; Canceled only logs, and
            // statuses not listed do nothing.
            switch (paymentResult.Status)
            {
                case PaymentFlowStatus.UserIdNotAuthorized:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    await _paymentPopups.ShowPaymentsRestrictedPopup(this);
                    break;
                case PaymentFlowStatus.PaymentOutOfDate:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    await _paymentPopups.ShowPurchaseFailedPopup(this);
                    break;
                case PaymentFlowStatus.TransactionProcessStartFailed:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    await _paymentPopups.ShowPurchaseFailedPopup(this);
                    break;
                case PaymentFlowStatus.PaymentFlowSuccessedAndVerified:
                    // The logged amount comes from the server's transaction response, not from the
                    // option's cost.
                    _fbEventLogger.Purchase(paymentResult.Payment.Extra.TransactionStatusResponse.cost, "USD", "");
                    _sessionEventAggregator.Purchased.OnNext(new Tuple<IPayment<PaymentExtra>, TransactionStatusResponse>(paymentResult.Payment, paymentResult.Payment.Extra.TransactionStatusResponse));
                    await OnPurchaseCompleted();
                    break;
                // Purchase not found on verify goes through OnPurchaseFailed, which may close the
                // popup.
                case PaymentFlowStatus.PurchaseNotFoundOnVerify:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    await OnPurchaseFailed(paymentResult.Payment);
                    break;
                case PaymentFlowStatus.Canceled:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    break;
            }
        }

        /// <summary>
        /// Runs under an invisible overlay so input is blocked during the break animation, and
        /// closes the popup only after the overlay is released.
        /// </summary>
        private async Task OnPurchaseCompleted()
        {
            using (var fadeAnimation = _invisibleOverlayFactory.Show(ViewContext))
            {
                // Set before the animation so a promotion change during it cannot recompute Coins.
                _piggyBought = true;
                _piggyBank.Mode_PiggyBreak();
                // Waits for the animation event first and then its end, so the balance is credited
                // only after the piggy has fully disappeared.
                await _piggyBank.Mode.WaitForObjectEvent("piggy_disappearance");
                await _piggyBank.Mode.WaitForAnimationComplete("piggy_disappearance");
                _gameSession.Balance += Coins;
            }
            
            ClosePopup();
        }

        /// <summary>
        /// Shows the matching failure popup, then closes the piggy popup only if the purchase
        /// exists, is Verified and has a verify status other than None; otherwise the popup stays
        /// open for another try.
        /// </summary>
        private async Task OnPurchaseFailed(InAppPurchases.IPayment<PaymentExtra> payment)
        {
            await _paymentPopups.ChooseAndShowPurchaseFailedPopup(this, payment);

            if (payment.Purchase != null)
            {
                if (payment.Purchase.Status == InAppPurchases.PurchaseStatus.Verified && payment.VerifyStatus != InAppPurchases.VerifyStatus.None)
                {
                    ClosePopup();
                }
            }
        }

        /// <summary>
        /// Each click creates a fresh hook and timer and overwrites the fields.
        /// </summary>
        private void InfoButtonClick()
        {
            _appEventAggregator.UISound.OnNext("spin_click");

            _infoTh = new TouchHook("Piggy Info", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment);
            // Stops the timer so it cannot cancel again, then plays the tooltip disappearance.
            _infoTh.Canceled += () =>
            {
                _timer?.Stop();
                _piggyBank.Mode_BenefitsTooltip_BenefitsDisappearance();
            };
            _infoTh.Add(true);

            _timer = new GameTimer(CloseTooltipCooldown, _game.FramePulse);
            // When the cooldown elapses, the hook is cancelled, reusing the same close path as a
            // user touch.
            _timer.Elapsed += () => { _infoTh?.Cancel(); };

            _piggyBank.Mode_BenefitsTooltip_BenefitsAppearance();
        }

        /// <summary>
        /// Order: announce the popup and mute lobby sound, load the piggy under an overlay,
        /// subscribe to promotions, fill the view, show the popup, and complete with the purchase
        /// flag once it closes.
        /// </summary>
        protected override async void OnStart()
        {
            _appEventAggregator.ShowingPB.OnNext(true);
            _appEventAggregator.SetLobbySoundVolume.OnNext(0f);

            using (var fadeAnimation = _overlayFactory.Show(ViewContext))
            {
                _piggy = await _api.GetPiggyBank();

                // A failed load completes before the promotion subscription, so OnStop's
                // unsubscribe has nothing to remove.
                if (_piggy == null)
                {
                    Complete(false);
                    return;
                }
            }

            _gameSession.PromotionsChanged += GameSessionOnPromotionsChanged;

            // Example: cap 5000 and balance 5000 gives full; cap 0 never counts as full whatever
            // the balance.
            _isFull = _piggy.piggyCap > 0 && _piggy.balance >= _piggy.piggyCap;
            if (_isFull)
                _piggyBank.Mode_Piggy_PiggyCap();

            SetValues();

            // Closing the popup fades it out through FadeOut instead of removing it at once.
            var showingBehavior = new GenericShowingBehaviorWithFadeOutTask { FadeOutTask = FadeOut };

            _piggyBank.WithEarthQuake(_gameSession, IsPayment);

            _tournamaniaPanelView.ChangeCountdownSoundVolume(0);

            // When IsPayment is set, the payment flow starts together with the popup; WhenAll
            // resumes only after the popup has closed and the flow has ended.
            await Task.WhenAll(ViewContext.Show(_popup, StopToken, showingBehavior), IsPayment? StartPaymentFlow() : Task.FromResult<Unit>(Unit.Nothing));

            // Restores the countdown sound muted above before completing.
            _tournamaniaPanelView.ChangeCountdownSoundVolume(1);
         
            Complete(_piggyBought);
        }

        private void GameSessionOnPromotionsChanged()
        {
            SetValues();
        }

        /// <summary>
        /// Chooses the billboard by promotion: the more-coins promotion wins over the seed
        /// promotion, then the regular billboard, each with a cap variant when _isFull.
        /// </summary>
        private void SetValues()
        {
            if (_piggyBought) 
                return;

            BRITEVEX.Shared.API.Model.Lobby.Promotions.PiggyMoreCoinsData dataMore;
            BRITEVEX.Shared.API.Model.Lobby.Promotions.PiggySeedData dataSeed;

            if (_gameSession.Promotions.IsEnabled(GamePromotion.PiggyMoreCoinsPromo))
            {
                if (_isFull)
                    _piggyBank.Mode_Billboard_PiggyCapDiscount();
                else
                    _piggyBank.Mode_Billboard_RegularBillboardDiscount();

                dataMore = _gameSession.Promotions.GetData<BRITEVEX.Shared.API.Model.Lobby.Promotions.PiggyMoreCoinsData>(GamePromotion.PiggyMoreCoinsPromo);

                _piggyBank.DataModel.Percent = dataMore.coinsPercentage.ToCommaSeparatedString();
                // OldOffer shows the unboosted balance next to the boosted Coins.
                _piggyBank.DataModel.OldOffer = _piggy.balance.ToCommaSeparatedString();
                // Coins is the balance raised by the promotion's coins percentage.
                Coins = _piggy.balance * (1 + dataMore.coinsPercentage / 100);
            }
            else if (_gameSession.Promotions.IsEnabled(GamePromotion.PiggySeedPromo))
            {
                if (_isFull)
                    _piggyBank.Mode_Billboard_PiggyCapDoubleSeed();
                else
                    _piggyBank.Mode_Billboard_RegularBillboardDoubleSeed();

                dataSeed = _gameSession.Promotions.GetData<BRITEVEX.Shared.API.Model.Lobby.Promotions.PiggySeedData>(GamePromotion.PiggySeedPromo);

                // The seed promotion only shows its multiplier; Coins stays equal to the balance.
                _piggyBank.DataModel.Seed = dataSeed.multiplier.ToCommaSeparatedString();
                Coins = _piggy.balance;
            }
            else
            {
                if (_isFull)
                    _piggyBank.Mode_Billboard_PiggyCap();
                else
                    _piggyBank.Mode_Billboard_RegularBillboard();
                Coins = _piggy.balance;
            }
            
            _piggyBank.DataModel.Coins = Coins.ToCommaSeparatedString();
        }

        /// <summary>
        /// Reverses OnStart's subscription, lobby sound mute and showing flag.
        /// </summary>
        protected override void OnStop()
        {
            _gameSession.PromotionsChanged -= GameSessionOnPromotionsChanged;
            _appEventAggregator.SetLobbySoundVolume.OnNext(1f);
            _appEventAggregator.ShowingPB.OnNext(false);
        }

        protected override void OnDispose()
        {
            _popup.Dispose();
        }

        /// <summary>
        /// Fades the popup's alpha from 255 to 0 over 500 animator units with a sine ease-in while
        /// an invisible overlay blocks input; the task completes in the done callback, which also
        /// releases the overlay and the animator.
        /// </summary>
        private Task FadeOut()
        {
            var tcs = new TaskCompletionSource<Unit>();
            var animator = new Animator(((IViewContext<SceneObject>)ViewContext).View.Game.FramePulse);
            var c = _popup.TransformModel.Color;

            var fadeAnimation = _invisibleOverlayFactory.Show(ViewContext);
            animator.LinearInterpolationWithDone(500, 255, 0, v =>
            {
                c.A = (byte)v;
                _popup.TransformModel.Color = c;
            }, t => Sine.EaseIn(t, 0, 1), () =>
            {
                fadeAnimation.Dispose();
                tcs.TrySetResult(Unit.Nothing);
                animator.Dispose();
            });

            return tcs.Task;
        }
    }
}
