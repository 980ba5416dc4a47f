/*
 * Drives one personal-offer popup from display to purchase, and reports the coins bought as its
 * result, or 0 when nothing was bought. OnInitialize builds the popup. OnStart shows it under a
 * cancellation source that RefreshOffer and ClosePopup cancel to close it, and the buy handler
 * runs the payment flow and the outcome popups. The _buying flag is set for the length of a
 * payment, so an offer that ends or disappears does not close the popup mid-purchase; CompleteBuy
 * clears the flag and tells the offers service whether the purchase succeeded. The lobby volume
 * and the showing-offer signal are lowered and restored around the popup's display.
 */
namespace BRITEVEX.Shared.PersonalOffers.Controller
{
    using System;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;

    using Core;

    using Evtero;

    using SF.Common;
    using SF.Common.Controllers.Infra;

    using BRITEVEX.Shared.API.Model.Lobby;
    using BRITEVEX.Shared.Analytics;
    using BRITEVEX.Shared.Analytics.EventStreaming.Events;
    using BRITEVEX.Shared.Common.Model;
    using BRITEVEX.Shared.Common.Views.Overlays;
    using BRITEVEX.Shared.Payments.Controller;
    using BRITEVEX.Shared.Payments.Model;
    using BRITEVEX.Shared.Payments.Service;
    using BRITEVEX.Shared.PersonalOffers.Model;
    using BRITEVEX.Shared.PersonalOffers.Service;
    using BRITEVEX.Shared.TotalRewardsSocial.Service;
    using BRITEVEX.Shared.TotalRewardsSocial;
    using XLog;

    public class BuyPersonalOfferController : ControllerWithResultBase<double>
    {
        #region Fields

        private readonly PaymentFlow _paymentFlow;
        private readonly PaymentSystem _paymentSystem;
        private readonly PaymentPopups _paymentPopups;

        private readonly Game _game;
        private readonly GameSession _gameSession;

        private readonly IPersonalOfferUIFactory _uiFactory;
        private readonly IOverlayFactory _overlayFactory;

        private readonly RenvatraAnalytics _analytics;
        private readonly PersonalOffersService _personalOffersService;
        private readonly IAdx _adx;
        private readonly TrsService _trsService;

        private readonly AppEventAggregator _appEventAggregator;
        private readonly SessionEventAggregator _sessionEventAggregator;

        /// <summary>
        /// Created in OnInitialize and disposed in OnDispose; its buy and offer-ended events are
        /// subscribed only while OnStart is showing it.
        /// </summary>
        private IBuyPersonalOfferPopup _popup;

        /// <summary>
        /// Exists only while the popup is shown: OnStart creates it and sets it back to null in its
        /// finally block, so ClosePopup does nothing outside that window.
        /// </summary>
        private CancellationTokenSource _closePopupCts;
        /// <summary>
        /// True from the start of a payment until CompleteBuy runs; while it is set,
        /// OnPersonalOfferEnded and a null RefreshOffer leave the popup open.
        /// </summary>
        private bool _buying;

        /// <summary>
        /// Must be set before the controller starts, because OnStart passes it to the popup and
        /// every analytics event reads its Offer.
        /// </summary>
        public PersonalOffer PersonalOffer;

        /// <summary>
        /// The combination of the two cross-out features, chosen in OnStart and attached to the
        /// impression outcome events.
        /// </summary>
        private CrossoutPo _crossoutPO;

        public ApplicationState PopupLocation;

        #endregion

        #region Constructors and Destructors

        public BuyPersonalOfferController(PaymentFlow paymentFlow,
            PaymentSystem paymentSystem,
            PaymentPopups paymentPopups,
            Game game,
            GameSession gameSession,
            IPersonalOfferUIFactory uiFactory,
            IOverlayFactory overlayFactory,
            RenvatraAnalytics analytics,
            PersonalOffersService personalOffersService,
            IAdx adx,
            TrsService trsService,
            TrsUiCustomizer trsUiCustomizer,
            AppEventAggregator appEventAggregator,
            SessionEventAggregator sessionEventAggregator)
        {
            _paymentFlow = paymentFlow;
            _paymentSystem = paymentSystem;
            _paymentPopups = paymentPopups;

            _game = game;
            _gameSession = gameSession;

            _uiFactory = uiFactory;
            _overlayFactory = overlayFactory;

            _analytics = analytics;
            _personalOffersService = personalOffersService;
            _adx = adx;
            _trsService = trsService;

            _appEventAggregator = appEventAggregator;
            _sessionEventAggregator = sessionEventAggregator;
        }

        #endregion

        #region Public Methods and Operators
        public void RefreshOffer(PersonalOffer po)
        {
            // A null offer means the offer is gone, so the open popup is closed, unless a payment
            // is running or no popup is being shown.
            if (po == null && !_buying && _closePopupCts != null && !_closePopupCts.IsCancellationRequested)
            {
                _closePopupCts.Cancel();
            }

            // Only a refresh with the same offerId replaces the stored offer and updates the open
            // popup; offers with any other id are ignored.
            if (this.PersonalOffer != null && po != null && this.PersonalOffer.Offer.offerId == po.Offer.offerId)
            {
                this.PersonalOffer = po;

                if (_popup != null)
                {
                    _popup.UpdatePersonalOffer(po);
                }
            }
        }
        #endregion

        #region Methods

        protected override void OnInitialize()
        {
            _popup = _uiFactory.CreateAndInitialize_BuyPersonalOfferPopup();
        }

        protected override async void OnStart()
        {
            bool isCrossOutDiscountEnabled = this._gameSession.Features.Contains(GameFeature.POCrossOutDiscount);
            bool isCrossOutQuantityEnabled = this._gameSession.Features.Contains(GameFeature.POCrossOutQuantity);

            CrossoutPo[,] values = new[,]
                                       {
                                           {
                                               CrossoutPo.None, CrossoutPo.SecondDynamicArea
                                           },
                                           {
                                               CrossoutPo.FirstDynamicArea, CrossoutPo.Both
                                           }
                                       };

            // The discount flag picks the row and the quantity flag picks the column: discount on
            // and quantity off gives values[1,0], which is FirstDynamicArea, and both on gives
            // Both.
            this._crossoutPO = values[isCrossOutDiscountEnabled ? 1 : 0, isCrossOutQuantityEnabled ? 1 : 0];

            // The overlay stays up while the popup loads its offer data and is removed when the
            // using block ends.
            using (
                _overlayFactory.Show(ViewContext))
            {
                await _popup.Initialize(this.PersonalOffer, isCrossOutDiscountEnabled, isCrossOutQuantityEnabled);
            }

            this._analytics.LogEvent(
                () => new PoImpressionSuccessEvent(this.PersonalOffer.Offer, isCrossOutDiscountEnabled || isCrossOutQuantityEnabled));

            // Handlers are attached only after initialization and detached in the finally block,
            // so clicks and offer-end events reach the controller only while the popup is
            // displayed.
            _popup.BuyPersonalOfferClicked += OnBuyPersonalOfferClicked;
            _popup.PersonalOfferEnded += OnPersonalOfferEnded;

            try
            {
                _appEventAggregator.ShowingPO.OnNext(true);
                _appEventAggregator.SetLobbySoundVolume.OnNext(0.2f);
                this._closePopupCts = new CancellationTokenSource();
                // The show is cancelled either when the controller stops through StopToken or when
                // ClosePopup cancels _closePopupCts.
                CancellationTokenSource linkedCts =
                    CancellationTokenSource.CreateLinkedTokenSource(this.StopToken, this._closePopupCts.Token);
                await SwitchContext.To(_game);

                OperationResult<Unit> showResult = await ViewContext.Show<Unit>(this._popup.GetPopup(), linkedCts.Token);

                // A show that finishes without cancellation counts as the user dismissing the
                // offer: the purchase state is reset, the controller completes with 0, and a
                // canceled-action event is logged. When ClosePopup cancelled the show, whoever
                // called ClosePopup completes the controller instead.
                if (showResult.IsCompleted)
                {
                    this.CompleteBuy(0);
                    Complete(0);

                    this._analytics.LogEvent(
                    () => new PoImpressionUserCanceledActionEvent(this.PersonalOffer.Offer, this._crossoutPO));
                }
            }
            finally
            {
                // However the show ended, clearing the source turns later ClosePopup calls into
                // no-ops, the lobby volume returns to full, and the showing-offer signal is
                // switched off.
                this._closePopupCts = null;

                _popup.BuyPersonalOfferClicked -= OnBuyPersonalOfferClicked;
                _popup.PersonalOfferEnded -= OnPersonalOfferEnded;

                _appEventAggregator.SetLobbySoundVolume.OnNext(1.0f);
                _appEventAggregator.ShowingPO.OnNext(false); // the popup is closed and closing
            }
        }

        protected override void OnStop()
        {
            // Stopping closes the popup and completes with 0, unless a payment is in progress.
            this.OnPersonalOfferEnded();
        }

        protected override void OnDispose()
        {
            _popup.GetPopup().Dispose();
            _popup.Dispose();
        }

        private async void OnBuyPersonalOfferClicked()
        {
            this._analytics.LogEvent(
                () =>
                new PoImpressionUserCompletedActionEvent(this.PersonalOffer.Offer, this._crossoutPO));

            this._analytics.LogEvent(
                () =>
                new PaymentPageUserActionCompletedEvent(
                    this.PersonalOffer.Offer.imageUrl,
                    string.Empty,
                    this.PersonalOffer.Offer.offerCoinsCost,
                    0,
                    0,
                    this.PersonalOffer.Offer.offerCoinsAmount));

            // An offer whose end time passed while the popup was open is not bought: the popup
            // closes, a failure popup is shown, and the result is 0.
            if (this.PersonalOffer.EndTime < DateTime.Now)
            {
                // the offer is ended
                this.ClosePopup();
                await _paymentPopups.ShowPurchaseFailedPopup(this);

                this.Complete(0);

                return;
            }

            // This is set before the payment starts, so an offer that ends during the payment flow
            // neither closes the popup nor completes the controller.
            this._buying = true;
            this._personalOffersService.BeginPurchaseOffer();

            PaymentFlowResult res;
            using (this._overlayFactory.Show(ViewContext))
            {
                // The transaction is passed as a delegate, so the payment flow decides when, and
                // whether, to create it from the offer's id, product id and cost.
                Func<Task<CreateTransactionResult>> ctDelegate = () => this._paymentSystem
                    .CreateTransactionFromOffer(
                        this.PersonalOffer.Offer.offerId,
                        this.PersonalOffer.Offer.mobileProductID,
                        this.PersonalOffer.Offer.offerCoinsCost);

                res = await this._paymentFlow.Buy(
                    PaymentType.PersonalOffer,
                    this.PersonalOffer.Offer.mobileProductID,
                    this.PersonalOffer.Offer.offerCoinsCost,
                    ctDelegate);
            }

            // On cancel the purchase state is reset and the popup is left as it is; the controller
            // completes with 0 only if the offer expired in the meantime.
            if (res.Status == PaymentFlowStatus.Canceled)
            {
                this.CompleteBuy(0);

                if (this.PersonalOffer.EndTime < DateTime.Now)
                {
                    this.Complete(0);
                }

                return;
            }

            // Every status other than Canceled closes the popup before its outcome popup is shown.
            this.ClosePopup();
            double amount = 0;
            try
            {
                switch (res.Status)
                {
                    case PaymentFlowStatus.RestrictedByClient:
                        await _paymentPopups.ShowPaymentsRestrictedPopup(this);
                        break;

                    case PaymentFlowStatus.RestrictedByServer:
                        await _paymentPopups.ShowPurchaseFailedPopup(this);
                        break;

                    case PaymentFlowStatus.CreateTransactionFailed:
                        await _paymentPopups.ShowPurchaseFailedPopup(this);
                        // The cost is formatted with two decimals and the invariant culture, so
                        // 4.5 is sent as "4.50" whatever the device locale.
                        await this._adx.SendEvent("invalid_sale", this.PersonalOffer.Offer.offerCoinsCost.ToString("F2", CultureInfo.InvariantCulture));
                        break;

                    case PaymentFlowStatus.Completed:
                        // Only a completed payment gives a non-zero result, and that result is the
                        // offer's coin amount.
                        amount = this.PersonalOffer.Offer.offerCoinsAmount;
                        this._trsService.UpdateLoyaltyStatus();

                        this._sessionEventAggregator.Purchased.OnNext(Tuple.Create(res.Payment, res.Payment.Extra.TransactionStatusResponse));

                        await _paymentPopups.ShowSuccessPopup(
                            this,
                            amount,
                            this.PersonalOffer.Offer.offerCoinsCost,
                            (int)this.PersonalOffer.GameOffer.srPoints);
                        // User offers are reloaded only after the success popup has been awaited.
                        await this._personalOffersService.ReloadUserOffersAsync();

                        break;

                    case PaymentFlowStatus.Failed:
                        await _paymentPopups.ChooseAndShowPurchaseFailedPopup(this, res.Payment);
                        break;
                }
            }
            finally
            {
                // This runs even if an outcome popup throws: it clears _buying, reports success to
                // the offers service when amount is above 0, and completes the controller with
                // that amount.
                this.CompleteBuy(amount);

                this.Complete(amount);
            }
        }

        private void OnPersonalOfferEnded()
        {
            // During a payment the buy handler is responsible for completion, so the offer ending
            // is ignored here.
            if (this._buying)
            {
                return;
            }

            this.ClosePopup();
            // Reports the purchase as unsuccessful before completing with 0.
            this._personalOffersService.CompletePurchaseOffer(false);

            this.Complete(0);
        }

        private void ClosePopup()
        {
            // Cancelling ends the show that OnStart awaits; when no popup is shown the source is
            // null and nothing happens.
            this._closePopupCts?.Cancel();
        }

        private void CompleteBuy(double coins)
        {
            // Clears the in-progress flag and tells the offers service the purchase succeeded only
            // when coins were granted.
            this._buying = false;
            this._personalOffersService.CompletePurchaseOffer(coins > 0);
        }
        #endregion
    }
}
