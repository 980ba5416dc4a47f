/*
 * Runs one store purchase of a daily special offer option and completes with true only when that
 * purchase succeeds. OnStart awaits StartPaymentFlow and then calls Complete. StartPaymentFlow
 * shows an overlay while PaymentFlow.Buy runs, logs analytics for the outcome and shows the popup
 * that matches it. On success, OnPurchaseCompleted credits the balance and sets _coinsBought,
 * which is the value passed to Complete. PaymentPage and OptionIndex must be set before the
 * controller starts.
 */
using System;
using System.Threading.Tasks;
using InAppPurchases;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics.FbEvent;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Payments.Controller;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;

namespace SOLMETOR.Areas.DailySpecialOffer
{
    public class BuyDailySpecialOfferController : ControllerWithResultBase<bool>
    {
        readonly IOverlayFactory _overlayFactory;

        readonly PaymentSystem _paymentSystem;
        readonly PaymentFlow _paymentFlow;
        private readonly PaymentPopups _paymentPopups;
        private readonly GameSession _gameSession;
        private readonly IFbEventLogger _fbEventLogger;
        private readonly SessionEventAggregator _sessionEventAggregator;
        /// <summary>
        /// Result passed to Complete. It is reset in OnInitialize and set to true only by
        /// OnPurchaseCompleted.
        /// </summary>
        private bool _coinsBought;
        public PaymentPage<string> PaymentPage { get; set; }
        /// <summary>
        /// Index into PaymentPage.options. It must be in range by the time StartPaymentFlow reads
        /// it.
        /// </summary>
        public int OptionIndex { get; set; }


        public BuyDailySpecialOfferController(
            IOverlayFactory overlayFactory, PaymentSystem paymentSystem, PaymentFlow paymentFlow,
            PaymentPopups paymentPopups, GameSession gameSession, IFbEventLogger fbEventLogger, SessionEventAggregator sessionEventAggregator)
        {
            _overlayFactory = overlayFactory;
            _paymentSystem = paymentSystem;
            _paymentFlow = paymentFlow;
            _paymentPopups = paymentPopups;
            _gameSession = gameSession;
            _fbEventLogger = fbEventLogger;
            _sessionEventAggregator = sessionEventAggregator;

        }

        protected override void OnInitialize()
        {
            _coinsBought = false;
        }

        protected override async void OnStart()
        {
            await StartPaymentFlow();
            // Runs only after the whole flow, including any popup, has finished. The result is
            // false when the stop token was already set or when the purchase did not end in
            // Success.
            Complete(_coinsBought);
        }

        async Task StartPaymentFlow()
        {
            // An early return skips the overlay and analytics, so OnStart completes with false.
            if (StopToken.IsCancellationRequested)
                return;

            var option = PaymentPage.options[OptionIndex];
            IDisposable overlay = _overlayFactory.Show(ViewContext);
            PaymentFlowResult result;

            try
            {
                _fbEventLogger.InitiatedCheckout(option.cost, "USD", "");
                // The transaction is built inside a lambda, so PaymentFlow decides when to create
                // it. The lambda ties the store product to this page id and option id.
                result = await _paymentFlow.Buy(
                    PaymentType.Store,
                    option.mobileProductName,
                    option.cost,
                    () =>
                        _paymentSystem.CreateTransaction(
                            PaymentType.Store, option.mobileProductName, option.cost,
                            PaymentPage.pageId,
                            option.optionId));
            }
            finally
            {
                // Removes the overlay before any result popup appears, and also when Buy throws.
                overlay?.Dispose();
            }

            overlay = null;

            // Every non-success branch logs PurchaseCancelled with the option's listed cost.
            // Failed and StatusDeclined show the same failure popup, Cancelled shows none, and any
            // other status only logs.
            switch (result.Status)
            {
                case PaymentFlowStatus.RestrictedByPaymentSystem:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    await _paymentPopups.ShowPaymentsRestrictedPopup(this);
                    break;
                case PaymentFlowStatus.Failed:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    await _paymentPopups.ShowPurchaseFailedPopup(this);
                    break;
                case PaymentFlowStatus.StatusDeclined:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    await _paymentPopups.ShowPurchaseFailedPopup(this);
                    break;
                case PaymentFlowStatus.Success:
                    // Logs the cost from the transaction status response, not the option's cost.
                    // The payment and that response are then published on the session Purchased
                    // stream before coins are credited.
                    _fbEventLogger.Purchase(result.Payment.Extra.TransactionStatusResponse.cost, "USD", "");
                    _sessionEventAggregator.Purchased.OnNext(Tuple.Create(result.Payment, result.Payment.Extra.TransactionStatusResponse));
                    await OnPurchaseCompleted(option);
                    break;
                case PaymentFlowStatus.Cancelled:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    await OnPurchaseFailed(result.Payment);
                    break;
                default:
                    _fbEventLogger.PurchaseCancelled(option.cost, "USD", "");
                    break;
            }

        }

        /// <summary>
        /// Sets the success flag and adds option.quantity to the session balance: for example, a
        /// balance of 1000 with quantity 500 becomes 1500. It then awaits the success popup, so
        /// Complete runs only after that task finishes.
        /// </summary>
        async Task OnPurchaseCompleted(Option<string> option)
        {
            _coinsBought = true;
            _gameSession.Balance += option.quantity;
            await _paymentPopups.ShowSuccessPopup(this, option.quantity, option.cost, option.srPoints, null);
        }

        async Task OnPurchaseFailed(IPayment<PaymentExtra> payment)
        {
        }


        protected override void OnStop() {}
        protected override void OnDispose() {}
    }
}
