/*
 * Runs the coin-purchase popup from start to result. OnStart fetches the coins payment page and
 * checks it. It then sets up the popup with the loyalty bonus and promotion flags, and shows it in
 * its own view context while the slot context is locked. Each package click goes to BuyCoins,
 * which runs the payment flow and branches on its status to log events, show error popups or
 * complete the controller. OnInitialize must run first, because it creates _popup, _so and
 * _additionalViewContext. _purchasedAmount and _closePopupCts are shared between the popup
 * lifetime in OnStart and the purchase handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Core.UI;
using InAppPurchases;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Analytics.FbEvent;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.PersonalOffers.Service;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.TrsPromo;
using BRITEVEX.Shared.Utils;

namespace BRITEVEX.Shared.Payments.Controller
{
    public class BuyCoinsController : ControllerWithResultBase<BuyCoinsResult>
    {
        /// <summary>
        /// Currency code passed to every _fbEventLogger call: checkout, purchase and cancel.
        /// </summary>
        public const string Currency = "USD";

        private readonly PaymentFlow _paymentFlow;
        private readonly PaymentSystem _paymentSystem;
        private readonly PaymentPopups _paymentPopups;
        private readonly GameSession _gameSession;
        private readonly LoyaltyService _loyaltyService;
        private readonly IPaymentsUIFactory _uiFactory;
        private readonly TrsService _trsService;
        private readonly WebImageLoader _webImageLoader;
        private readonly RootEventAggregator _rootEventAggregator;
        private readonly SessionEventAggregator _sessionEventAggregator;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly PersonalOffersService _personalOffersService;
        private readonly IOverlayFactory _overlayFactory;
        private readonly IErrorsUIFactory _errorsUIFactory;
        private readonly IFbEventLogger _fbEventLogger;
        private readonly RenvatraAnalytics _analytics;
        private readonly ViewContext.Factory _viewContextFactory;

        /// <summary>
        /// Created in OnInitialize and disposed in OnDispose; its BuyCoinsClicked event is
        /// subscribed only while OnStart is showing it.
        /// </summary>
        private IBuyCoinsPopup _popup;
        /// <summary>
        /// Non-null only while OnStart is showing the popup; ClosePopup cancels it to dismiss the
        /// popup without stopping the controller.
        /// </summary>
        private CancellationTokenSource _closePopupCts;
        /// <summary>
        /// Set by OnPurchaseCompleted and reported when the popup closes as completed; stays 0 if
        /// nothing was bought.
        /// </summary>
        private long _purchasedAmount;
        public TransactionSourceType TransactionSourceType;
        public ApplicationState AppLocation;
        public Action LaunchedAction { get; set; }
        public Action StoppingAction { get; set; }
        private ViewContext _additionalViewContext;
        private SceneObject _so;
        /// <summary>
        /// Reads _additionalViewContext, so accessing it before OnInitialize throws a
        /// NullReferenceException.
        /// </summary>
        public SceneObject PCanvas
        {
            get { return _additionalViewContext.View; }
        }

        public BuyCoinsController(PaymentFlow paymentFlow, PaymentSystem paymentSystem, PaymentPopups paymentPopups,
            GameSession gameSession, LoyaltyService loyaltyService, IPaymentsUIFactory uiFactory,
            IOverlayFactory overlayFactory, IErrorsUIFactory errorsUIFactory, IFbEventLogger fbEventLogger,
            RenvatraAnalytics analytics, ViewContext.Factory viewContextFactory,
            TrsService trsService, WebImageLoader webImageLoader, RootEventAggregator rootEventAggregator,
            SessionEventAggregator sessionEventAggregator, AppEventAggregator appEventAggregator,
            PersonalOffersService personalOffersService)
        {
            _paymentFlow = paymentFlow;
            _paymentSystem = paymentSystem;
            _paymentPopups = paymentPopups;
            _gameSession = gameSession;
            _loyaltyService = loyaltyService;
            _uiFactory = uiFactory;
            _overlayFactory = overlayFactory;
            _errorsUIFactory = errorsUIFactory;
            _fbEventLogger = fbEventLogger;
            _analytics = analytics;
            _viewContextFactory = viewContextFactory;
            _trsService = trsService;
            _webImageLoader = webImageLoader;
            _rootEventAggregator = rootEventAggregator;
            _sessionEventAggregator = sessionEventAggregator;
            _appEventAggregator = appEventAggregator;
            _personalOffersService = personalOffersService;
        }

        protected override void OnInitialize()
        {
            _popup = _uiFactory.CreateAndInitialize_BuyCoinsPopup();

            // A separate scene object under the game view hosts the popup; OnStart attaches it and
            // OnStop detaches it.
            _so = new SceneObject(ViewContext.View.Game);
            _additionalViewContext = _viewContextFactory(_so, "");

            // When the payment page is closed elsewhere, the controller finishes with an empty
            // result.
            _sessionEventAggregator.ClosePaymentPage.WeakSubscribe(this, (c, p) => Complete(BuyCoinsResult.Empty));
        }

        /// <summary>
        /// Being async void, the caller does not await this method; the outcome is reported only
        /// through Complete.
        /// </summary>
        protected override async void OnStart()
        {
            ViewContext.View.AddChild(_so);
            // The overlay blocks input only while the page request runs and is disposed when the
            // using block ends.
            var blocker = _overlayFactory.Show(ViewContext);
            PaymentPage<string> paymentPage;
            using (blocker)
                paymentPage = await _paymentSystem.GetPaymentPage<string>(PaymentPageType.Coins,
                    new KeyValuePair<string, string>[0],
                    ViewContext, StopToken, true);
            // Runs after the page request whether or not a usable page came back.
            if (LaunchedAction !=null)
                LaunchedAction();

            // A missing page or option list logs a failure with pageId 0 when the page itself is
            // null, and completes empty.
            if (paymentPage == null || paymentPage.options == null)
            {
                _analytics.LogEvent(() => new PaymentPageImpressionFailEvent(string.Empty, string.Empty, paymentPage != null ? paymentPage.pageId:0));
                Complete(BuyCoinsResult.Empty);
                return;
            }

            // Only pages with exactly six options are shown; any other count logs a failure, shows
            // a generic error popup and completes empty.
            if (paymentPage.options.Count != 6)
            {
                _analytics.LogEvent(() => new PaymentPageImpressionFailEvent(string.Empty, string.Empty, paymentPage != null ? paymentPage.pageId : 0));
                // Returns null instead of creating the error popup if the controller is already
                // stopping.
                var errorPopup = await TaskUtils.Run(() =>
                {
                    if (StopToken.IsCancellationRequested)
                        return null;
                    return _errorsUIFactory.CreateErrorOccurredPopup(OkButtonType.Ok);
                });
                using (errorPopup)
                    await ViewContext.ShowModal(errorPopup, StopToken);
                Complete(BuyCoinsResult.Empty);
                return;
            }

            // The loyalty bonus is clamped to at least 1, so a value of 0 becomes 1 before it
            // reaches the popup.
            var bonus = _loyaltyService.GetBenefitRealValue(LoyaltyBenefit.CoinPackages);
            if (bonus < 1)
                bonus = 1;
            // trsAdd becomes true if any promotion is a status boost, a benefit boost for "Coin
            // Packages", or an SP multiplier for "PURCHASE" or "PURCHASE_LVLUP".
            var trsAdd = false;
            if (_trsService.Promotions != null)
                trsAdd = _trsService.Promotions.Exists(
                    promo => ((promo.type == "STATUS_BOOST") || ((promo.type == "BENEFIT_BOOST") && (promo.description == "Coin Packages")) || ((promo.type == "SP_MULTIPLIER") && ((promo.description == "PURCHASE") || (promo.description == "PURCHASE_LVLUP")))));
            // The overlay blocks input while the popup loads its options and images. The TRS flag
            // passed to it is true only when TRS is enabled and neither the loyalty service nor
            // TRS is in maintenance.
            using (blocker = _overlayFactory.Show(ViewContext))
                await _popup.Initialize(paymentPage.options, bonus, _gameSession.UserInfo.level,
                    paymentPage.localizedImagesUrls != null ? paymentPage.localizedImagesUrls.backgroundUrl : null,
                    _loyaltyService.SocialStatus, _trsService.Enabled && !_loyaltyService.IsMaintenance && !_trsService.IsMaintenance,
                    trsAdd, _webImageLoader);

            // Logs the chosen option, then starts the purchase without awaiting it; the popup
            // stays open while BuyCoins runs.
            Action<Option<string>> buyCoinsAction = o =>
            {
                _analytics.LogEvent(() => new PaymentPageUserActionCompletedEvent(paymentPage.GetBackgroundUrl(), paymentPage.GetBuyButtonUrl(), o.cost, o.skuData.id, o.optionId, o.quantity, PaymentPageUserActionCompletedEvent.ActonTypes.UiBuyCoins));
                BuyCoins(paymentPage, o);
            };
            _popup.BuyCoinsClicked += buyCoinsAction;
            try
            {
                _closePopupCts = new CancellationTokenSource();
                // The popup closes when either the controller stops or ClosePopup cancels
                // _closePopupCts.
                var cts = CancellationTokenSource.CreateLinkedTokenSource(StopToken, _closePopupCts.Token);
                _analytics.LogEvent(() => new PaymentPageImpressionSuccessEvent(paymentPage.GetBackgroundUrl(),
                    paymentPage.GetBuyButtonUrl(),
                    paymentPage.pageId));
                // The slot context stays locked for as long as the popup is shown and is unlocked
                // after Show returns.
                _rootEventAggregator.LockSlotContext.OnNext(Unit.Nothing);
                var result = await _additionalViewContext.Show(_popup.GetPopup(), cts.Token);
                _rootEventAggregator.UnlockSlotContext.OnNext(Unit.Nothing);
                // A normal close completes with _purchasedAmount, which is 0 if no purchase
                // finished, and logs the page as cancelled.
                if (result.IsCompleted)
                {
                    Complete(new BuyCoinsResult(_purchasedAmount));
                    _analytics.LogEvent(() => new PaymentPageUserActionCanceledEvent(paymentPage.GetBackgroundUrl(), paymentPage.GetBuyButtonUrl(), PaymentPageUserActionCanceledEvent.ActonTypes.UiBuyCoins));
                }
                else
                {
                    Complete(BuyCoinsResult.Empty );
                }
            }
            finally
            {
                // Clearing the source makes later ClosePopup calls do nothing. Unsubscribing stops
                // clicks from a reused popup reaching this run.
                _closePopupCts = null;
                _popup.BuyCoinsClicked -= buyCoinsAction;
            }
        }

        protected override void OnStop()
        {
            if(StoppingAction != null)
                StoppingAction();
            // Detaches the popup host added in OnStart.
            ViewContext.View.RemoveChild(_so);
        }

        protected override void OnDispose()
        {
            _popup.Dispose();
        }

        /// <summary>
        /// Runs one purchase for the chosen option. Order of work: analytics and overlay, then the
        /// payment flow, then per-status handling. Only Completed finishes the controller directly;
        /// a verify failure closes the popup through ClosePopup.
        /// </summary>
        private async void BuyCoins(PaymentPage<string> paymentPage, Option<string> option)
        {
            _appEventAggregator.UISound.OnNext("spin_click");
            string imageUrl = "";
            // Falls back to an empty string when there are no localized images or no background
            // URL.
            if (paymentPage.localizedImagesUrls != null)
                imageUrl = paymentPage.localizedImagesUrls.backgroundUrl?? "";
            _analytics.LogEvent(() => new MonetizationDialogUserActionCompletedEvent(imageUrl, option.skuData.id.ToString(), option.cost));
            _analytics.TrackUI("/buy-coins-popup/buy-button-click");
            var blocker = _overlayFactory.Show(ViewContext);
            PaymentFlowResult result;
            // The overlay covers the whole payment flow. The transaction is created through the
            // callback, so the flow decides when, or whether, to call it.
            using (blocker)
            {
                _fbEventLogger.InitiatedCheckout(option.cost, Currency, "");
                result = await _paymentFlow.Buy(PaymentType.Coins, option.mobileProductName, option.cost, 
                    () => _paymentSystem.CreateTransaction(PaymentType.Coins,
                        option.mobileProductName, option.cost, paymentPage.pageId, option.optionId,
                        TransactionSourceType, new KeyValuePair<string, string>[0]));
            }
            switch (result.Status)
            {

                case PaymentFlowStatus.Completed:
                    // Personal offers are reloaded only when none is active.
                    if (_personalOffersService.ActiveOffer == null)
                        await _personalOffersService.ReloadUserOffersAsync();
                    _fbEventLogger.Purchase(result.Payment.Extra.TransactionStatusResponse.cost, Currency, "");
                    // Publishes the payment and its transaction status so session listeners can
                    // react to the purchase.
                    _sessionEventAggregator.Purchased.OnNext(new Tuple<IPayment<PaymentExtra>, TransactionStatusResponse>(result.Payment,result.Payment.Extra.TransactionStatusResponse));
                    OnPurchaseCompleted(option, result.Payment.Extra.TransactionId);
                    break;
                case PaymentFlowStatus.Failed:
                    _fbEventLogger.PurchaseCancelled(option.cost, Currency, "");
                    await OnPurchaseFailed(result.Payment);
                    break;
                case PaymentFlowStatus.CreateTransactionFailed:
                    // A connection loss is recognised by the substring "Connection lost" in the
                    // error. A missing result or any other error shows the generic purchase-failed
                    // popup instead.
                    if (result.CreateTransactionResult != null && result.CreateTransactionResult.Error.Contains("Connection lost"))
                    {
                        var connectionLostPopup = await TaskUtils.Run(() =>
                        {
                            return _errorsUIFactory.CreateConnectionLostPopup();
                        });
                        using (connectionLostPopup)
                        {
                            await ViewContext.Show(connectionLostPopup, StopToken);
               
                            _appEventAggregator.UISound.OnNext("spin_click");
                        }

                    }
                    else
                        await _paymentPopups.ShowPurchaseFailedPopup(this);
                    // The cancellation is logged after the popup closes, in both branches.
                    _fbEventLogger.PurchaseCancelled(option.cost, Currency, "");

                    break;
                case PaymentFlowStatus.Canceled:
                    _fbEventLogger.PurchaseCancelled(option.cost, Currency, "");
                    break;
                case PaymentFlowStatus.RestrictedByClient:
                    _fbEventLogger.PurchaseCancelled(option.cost, Currency, "");
                    await _paymentPopups.ShowPaymentsRestrictedPopup(this);
                    break;
                case PaymentFlowStatus.RestrictedByServer:
                    _fbEventLogger.PurchaseCancelled(option.cost, Currency, "");

                    await _paymentPopups.ShowPurchaseFailedPopup(this);
                    break;
            }
        }

        /// <summary>
        /// Completes the controller right away with cost, quantity, SR points and transaction id,
        /// without waiting for the popup to close.
        /// </summary>
        private void OnPurchaseCompleted(Option<string> option, string transactionId)
        {
            _purchasedAmount = option.quantity;

            _trsService.UpdateLoyaltyStatus();

            Complete(new BuyCoinsResult(option.cost, _purchasedAmount, option.srPoints, transactionId));
        }

        private async Task OnPurchaseFailed(IPayment<PaymentExtra> payment)
        {
            // Covers the case where the store purchase succeeded but verification did not. Only
            // then is the popup closed after the failure popup; other failures leave it open for
            // another try.
            var isVerifyFailed = (payment.Purchase != null) && (payment.Purchase.Status == PurchaseStatus.Successful)
                && (payment.VerifyStatus != VerifyStatus.Successful);
            await _paymentPopups.ChooseAndShowPurchaseFailedPopup(this, payment);
            if (isVerifyFailed)
            {
                ClosePopup();
            }
        }

        private void ClosePopup()
        {
            // Does nothing when no popup is showing, because _closePopupCts is null outside
            // OnStart's try block.
            _closePopupCts?.Cancel();
        }

        /// <summary>
        /// Lets outside code trigger the popup's collect animation; _popup must already exist from
        /// OnInitialize.
        /// </summary>
        public void CollectAction()
        {
            _popup.PlayCollectAnimation();
        }
    }
}
