/*
 * Shows a popup that offers a payment option for moving up a loyalty status, and reports whether
 * the purchase went through. OnInitialize builds the content, picks its visual mode from the
 * player's current SocialStatus, fills it from VipInfo and PaymentOption, and wraps it in
 * BuyNextPrPopup. OnStart shows that popup and completes the controller with the popup's boolean
 * result. The OK button runs the payment flow and branches on its status; only a successful
 * purchase closes the popup with true. The more-benefits button opens the Trs widget, with
 * LobbyTutorialEvent dispatched as false before it and as true after it.
 */
using Core;
using Core.Controllers.Infra.Events;
using SOLMETOR.Areas.MachineScreen.Events;
using SOLMETOR.Areas.Trs;
using Ext.Popups.BuyNextPR;
using InAppPurchases;
using Evtero;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics.FbEvent;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Payments.Controller;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace SOLMETOR.LobbyScreen
{
	/// <summary>
	/// Popup resolving to a boolean; its close button always closes it with false, so a dismissed
	/// popup counts as no purchase.
	/// </summary>
	internal class BuyNextPrPopup : Popup<Boolean>
	{
		public BuyNextPrPopup(UIControl rootSceneObject) : base(rootSceneObject, rootSceneObject.ContentManager)
		{
		    var closeBtn = rootSceneObject.FindById<Button>("CloseBtn");
		    if (closeBtn != null)
		    {
                closeBtn.TouchEvent += (o, e) => 
                {
                    // Every event reaching the close button is accepted, so none propagates
                    // further, but only a TouchEvent actually closes the popup.
                    e.Accept();
		            if (!(e is TouchEvent)) return;
		            DoClose(false);
		        };
		    }
		}

	}

	internal class BuyYourNextStatusScreenController : ControllerWithResultBase<Boolean>
	{
        /// <summary>
        /// These three must be assigned before initialization: OnInitialize and the payment flow
        /// dereference them without null checks.
        /// </summary>
        public VipInfo VipInfo { get; set; }
        public Option<String> PaymentOption { get; set; }
        public PaymentPage<String> PaymentPage { get; set; }

	    private readonly UIFactory _uiFactory;
	    private readonly AppEventAggregator _appEventAggregator;
	    private readonly IOverlayFactory _overlayFactory;
	    private readonly PaymentFlow _paymentFlow;
	    private readonly PaymentSystem _paymentSystem;
	    private readonly PaymentPopups _paymentPopups;
	    private readonly IFbEventLogger _fbEventLogger;
	    private readonly LoyaltyService _loyaltyService;
	    private readonly SessionEventAggregator _sessionEventAggregator;
	    private readonly GameSession _gameSession;
	    private BuyNextPR_ _content;
	    private BuyNextPrPopup _popup;
	    private readonly OpenTrsWidgetCommand _openTrsWidgetCommand;

	    public BuyYourNextStatusScreenController(UIFactory uiFactory, CommandFactory commandFactory, AppEventAggregator appEventAggregator, IOverlayFactory overlayFactory, 
            PaymentFlow paymentFlow, PaymentSystem paymentSystem,
            PaymentPopups paymentPopups, IFbEventLogger fbEventLogger, LoyaltyService loyaltyService, SessionEventAggregator sessionEventAggregator, GameSession gameSession)
	    {
	        _uiFactory = uiFactory;
	        _appEventAggregator = appEventAggregator;
	        _overlayFactory = overlayFactory;
	        _paymentFlow = paymentFlow;
	        _paymentSystem = paymentSystem;
	        _paymentPopups = paymentPopups;
	        _fbEventLogger = fbEventLogger;
	        _loyaltyService = loyaltyService;
            _sessionEventAggregator = sessionEventAggregator;
            _gameSession = gameSession;

            // Resolved once at construction and reused for every more-benefits press.
            _openTrsWidgetCommand = commandFactory.Get<OpenTrsWidgetCommand>();
	    }

	    protected override void OnInitialize()
	    {

	        _content = _uiFactory.CreateAndInitialize<BuyNextPR_>();
            // A status not matched here, if any, leaves the content in whatever mode
            // CreateAndInitialize produced; BronzeSilver uses the bronze mode.
            switch (_loyaltyService.SocialStatus)
            {
                case LoyaltyStatus.BronzeSilver:
                    _content.Mode_Bronze();
                    break;
                case LoyaltyStatus.Silver:
                    _content.Mode_Silver();
                    break;
                case LoyaltyStatus.Gold:
                    _content.Mode_Gold();
                    break;
                case LoyaltyStatus.Platnum:
                    _content.Mode_Platinum();
                    break;
                case LoyaltyStatus.Diamond:
                    _content.Mode_Diamond();
                    break;
                case LoyaltyStatus.RoyalDiamond:
                    _content.Mode_RoyalDiamond();
                    break;
            }


            // The popup's boolean result is what OnStart awaits, so closing it through DoClose is
            // the only way this controller completes with a value.
            _popup = new BuyNextPrPopup(_content);

            _content.OkCommand += OnContentOkCommand;
            _content.MorebenefitsCommand += ContentMorebenefitsCommand;

            // Each benefit percentage and the coin quantity are shown comma-separated; only the
            // cost is formatted with its fractional part.
            _content.DataModel.Purchase = VipInfo.PurchasePercent.ToCommaSeparatedString();
            _content.DataModel.SOF = VipInfo.SofPercent.ToCommaSeparatedString();
            _content.DataModel.DB = VipInfo.DailyPercent.ToCommaSeparatedString();
            _content.DataModel.BB = VipInfo.BonanzaPercent.ToCommaSeparatedString();

	        _content.DataModel.Coins = PaymentOption.quantity.ToCommaSeparatedString();
            _content.DataModel.Cost = PaymentOption.cost.ToCommaSeparatedStringWithFractional();

        }

	    /// <summary>
	    /// The tutorial events are dispatched around the awaited command, so the true event fires
	    /// only after the Trs widget command finishes.
	    /// </summary>
	    private async void ContentMorebenefitsCommand()
	    {
            DispatchBubblingEvent(new LobbyTutorialEvent(false));
            _appEventAggregator.UISound.OnNext("spin_click");
            await _openTrsWidgetCommand.Execute(this);
            DispatchBubblingEvent(new LobbyTutorialEvent(true));
        }

	    private async void OnContentOkCommand()
	    {
            _appEventAggregator.UISound.OnNext("spin_click");
            await StartPaymentFlow();
        }

        private async Task StartPaymentFlow()
        {
            // Once the controller is being stopped, no new payment is started.
            if (StopToken.IsCancellationRequested) return;

            IDisposable overlayDisposable = null;
            PaymentFlowResult paymentFlowResult;

            // The overlay is shown before any awaited payment work and disposed in finally, so it
            // is removed even if logging, transaction creation or Buy throws; in that case the
            // exception skips the status handling below.
            overlayDisposable = _overlayFactory.Show(ViewContext);

            try
            {
                _fbEventLogger.InitiatedCheckout(PaymentOption.cost, "USD");

                // Transaction creation is passed as a delegate, so PaymentFlow decides when, and
                // whether, to create it; Buy and CreateTransaction receive the same payment type,
                // product name and cost.
                Func<Task<CreateTransactionResult>> createAndStartTransactionFunc = () => _paymentSystem.CreateTransaction(
                                                                 PaymentType.IabAmazon,
                                                                 PaymentOption.mobileProductName,
                                                                 PaymentOption.cost,
                                                                 PaymentPage.pageId,
                                                                 PaymentOption.optionId,
                                                                 TransactionSourceType.BuyYourNextBlitzStatus,
                                                                 new KeyValuePair<string, string>[0]);
                paymentFlowResult = await _paymentFlow.Buy(
                                    PaymentType.IabAmazon,
                                    PaymentOption.mobileProductName,
                                    PaymentOption.cost,
                                    createAndStartTransactionFunc);
            }
            finally
            {
                if (overlayDisposable != null)
                    overlayDisposable.Dispose();
            }

            // Only Success changes the balance and closes the popup; every other listed status
            // logs a cancelled purchase, and Canceled shows nothing and leaves the popup open so
            // the player can try again.
            switch (paymentFlowResult.Status)
            {
                case PaymentFlowStatus.Success:

                    // The purchase event logs the cost from the transaction status response rather
                    // than the local option cost, and that same response is published with the
                    // payment to session listeners.
                    _fbEventLogger.Purchase(paymentFlowResult.Payment.Extra.TransactionStatusResponse.cost, "USD");
                    _sessionEventAggregator.Purchased.OnNext(new Tuple<IPayment<PaymentExtra>, TransactionStatusResponse>(paymentFlowResult.Payment, paymentFlowResult.Payment.Extra.TransactionStatusResponse));

                    await OnPurchaseCompleted();
                    break;

                case PaymentFlowStatus.Failed:
                    _fbEventLogger.PurchaseCancelled(PaymentOption.cost, "USD");
                    await OnPurchaseFailed(paymentFlowResult.Payment);
                    break;

                case PaymentFlowStatus.Unverified:
                    _fbEventLogger.PurchaseCancelled(PaymentOption.cost, "USD");
                    await _paymentPopups.ShowPurchaseFailedPopup(this);
                    break;

                case PaymentFlowStatus.Restricted:
                    _fbEventLogger.PurchaseCancelled(PaymentOption.cost, "USD");
                    await _paymentPopups.ShowPaymentsRestrictedPopup(this);
                    break;

                case PaymentFlowStatus.Duplicate:
                    _fbEventLogger.PurchaseCancelled(PaymentOption.cost, "USD");
                    await _paymentPopups.ShowPurchaseFailedPopup(this);
                    break;

                case PaymentFlowStatus.Canceled:
                    _fbEventLogger.PurchaseCancelled(PaymentOption.cost, "USD");
                    break;
            }
        }

        private async Task OnPurchaseFailed(IPayment<PaymentExtra> payment)
        {
            // True when the store reports the purchase as completed but verification did not
            // succeed; in that case the popup closes with false after the failure popup, while
            // other failures keep it open.
            bool isVerifyFailed = (payment.Purchase != null
                && payment.Purchase.Status == PurchaseStatus.Completed
                && payment.VerifyStatus != VerifyStatus.Success);

            await _paymentPopups.ChooseAndShowPurchaseFailedPopup(this, payment);

            if (isVerifyFailed)
            {
                ClosePopup(false);
            }
        }

        private async Task OnPurchaseCompleted()
        {
            // The purchased coin quantity is added to the local balance before the success popup;
            // for example a quantity of 5000 raises the balance by 5000.
            _gameSession.Balance += PaymentOption.quantity;
            await _paymentPopups.ShowSuccessPopup(this, PaymentOption.quantity, PaymentOption.cost, PaymentOption.srPoints, ViewContext);
            // Closing with true is what makes OnStart complete the controller with a successful
            // result.
            ClosePopup(true);
        }

        private void ClosePopup(Boolean res)
	    {
            // Plays the click sound, then resolves the popup with the given result, which ends the
            // await in OnStart.
            _appEventAggregator.UISound.OnNext("spin_click");
            _popup.DoClose(res);
        }





        protected override async void OnStart()
        {
            // Lobby sound is lowered to 0.2 while the popup is up and restored to 1 in OnStop.
            _appEventAggregator.SetLobbySoundVolume.OnNext(0.2f);
            var res = await ViewContext.Show(_popup, StopToken);
            // The result is true only when the show completed and the popup returned true; a show
            // ended through StopToken counts as false.
            Complete(res.IsCompleted && res.Result);
        }


        protected override void OnStop()
        {
            _appEventAggregator.SetLobbySoundVolume.OnNext(1f);
        }

        protected override void OnDispose()
        {
            // Handlers are detached from the content created in OnInitialize, so disposal expects
            // initialization to have run.
            _content.OkCommand -= OnContentOkCommand;
            _content.MorebenefitsCommand -= ContentMorebenefitsCommand;
            _popup.Dispose();
        }


    }
}
