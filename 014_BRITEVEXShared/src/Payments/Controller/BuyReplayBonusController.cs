/*
 * Runs the replay-bonus offer. It loads the ReplayBonusGame payment page behind a loading overlay,
 * shows a popup built from the page's first option, and ends with a ReplayBonusResult. Each
 * TryAgain event from the popup starts a purchase through PaymentFlow. A completed purchase
 * completes the controller and cancels the popup through a linked cancellation source, while other
 * outcomes show popups and complete only for specific errors. TotalWin and Formula are read when
 * the popup is filled in, and GameId when a transaction is created.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using InAppPurchases;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Benefits;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.Payments.View;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial;
using BRITEVEX.Shared.TotalRewardsSocial.Service;

namespace BRITEVEX.Shared.Payments.Controller
{
    public class BuyReplayBonusController : ControllerWithResultBase<ReplayBonusResult>
    {
        private readonly PaymentFlow _paymentFlow;
        private readonly PaymentSystem _paymentSystem;
        private readonly PaymentPopups _paymentPopups;
        private readonly GameSession _gameSession;
        private readonly UIFactory _uiFactory;
        private readonly IOverlayFactory _overlayFactory;
        private readonly RenvatraAnalytics _analytics;
        private readonly GamerSettings _gamerSettings;
        private readonly TrsService _trsService;
        private readonly TrsUiCustomizer _trsUiCustomizer;
        private readonly BenefitsUICustomizer _benefitsUiCustomizer;
        /// <summary>
        /// Created once in OnInitialize, shown in OnStart and disposed in OnDispose.
        /// </summary>
        private BuyReplayBonusPopup _popup;
        /// <summary>
        /// Non-null only while OnStart is awaiting the popup. Cancelling it closes the popup
        /// without stopping the controller.
        /// </summary>
        private CancellationTokenSource _closePopupCts;
        
        /// <summary>
        /// Formula, TotalWin and GameId are public inputs. The first two are passed to the popup,
        /// and GameId is sent as the transaction's gameSubId.
        /// </summary>
        public string Formula;
        public double TotalWin;
        public int GameId;
        
        public BuyReplayBonusController(PaymentFlow paymentFlow,
            PaymentSystem paymentSystem,
            PaymentPopups paymentPopups,
            GameSession gameSession,
            UIFactory uiFactory,
            IOverlayFactory overlayFactory,
            RenvatraAnalytics analytics,
            GamerSettings gamerSettings, 
            TrsService trsService,
            TrsUiCustomizer trsUiCustomizer,
            BenefitsUICustomizer benefitsUiCustomizer)
        {
            _paymentFlow = paymentFlow;
            _paymentSystem = paymentSystem;
            _paymentPopups = paymentPopups;
            _gameSession = gameSession;
            _uiFactory = uiFactory;
            _overlayFactory = overlayFactory;
            _analytics = analytics;
            _gamerSettings = gamerSettings;
            _trsService = trsService;
            _trsUiCustomizer = trsUiCustomizer;
            _benefitsUiCustomizer = benefitsUiCustomizer;
        }

        protected override void OnInitialize()
        {
            // Benefits are applied once here, before any cost or coin values are set in OnStart.
            _popup = _uiFactory.CreateAndInitialize<BuyReplayBonusPopup>();
            _benefitsUiCustomizer.ApplyBenefits(_popup);
        }

        protected override async void OnStart()
        {
            PaymentPage<object> paymentPage;

            // The overlay is disposed when the using block ends, so it covers only the page
            // request.
            using (_overlayFactory.Show(ViewContext))
            {
                paymentPage = await _paymentSystem.GetPaymentPage<object>(PaymentPageType.ReplayBonusGame, new KeyValuePair<string, string>[0], ViewContext, StopToken, true);
            }
            
            // A null page, null options or an empty options list all log a failed impression with
            // empty values and zero cost, then complete with the default ReplayBonusResult.
            if (paymentPage == null || paymentPage.options == null || paymentPage.options.Count == 0)
            {
                _analytics.LogEvent(() => new MonitezationDialogImpressionFailEvent(string.Empty, string.Empty, 0));
                Complete(default(ReplayBonusResult));
                return;
            }

            // Only the first option is offered, and its SKU id and cost feed every analytics event
            // below.
            var option = paymentPage.options[0];
            _analytics.LogEvent(() => new MonitezationDialogImpressionSuccessEvent(paymentPage.GetBackgroundUrl(), option.skuData.id.ToString(), option.cost));

            _closePopupCts = new CancellationTokenSource();
            // Linked so the popup closes either when the controller stops or when ClosePopup
            // cancels _closePopupCts.
            var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(StopToken, _closePopupCts.Token);
            
            // Kept in a variable so the same delegate can be unsubscribed in finally. Each
            // TryAgain raised while the popup is open starts a separate purchase attempt.
            Action buyAction = () => BuyReplayBonus(paymentPage, option);
            _popup.TryAgain += buyAction;
            try
            {
                _popup
                    .WithCost(option.cost)
                    .UseSecondChanceQuestion(!_gameSession.IsFeatureEnabled(GameFeature.ReplayBonusSpecificMessage))
                    .WithCoins(TotalWin)
                    .WithFormula(Formula);
                _trsUiCustomizer.Customize(_popup, option.srPoints);

                var popupResult = await ViewContext.Show<ReplayBonusPopupResult>(_popup, linkedTokenSource.Token, null);

                // Share is reported only when the popup was not cancelled.
                var share = _popup.Share && !popupResult.IsCancelled;
                // Any other popup result leaves the controller running, so completion then comes
                // from the purchase path.
                if (popupResult.IsCancelled || popupResult.Result == ReplayBonusPopupResult.BackToGame)
                {
                    Complete(new ReplayBonusResult { ReplayBonus = false, Share = share });
                    _analytics.LogEvent(() => new MonetizationDialogUserActionCancelledEvent(paymentPage.GetBackgroundUrl(), option.skuData.id.ToString(), option.cost));
                }
            }
            finally
            {
                // Cleared so a ClosePopup after the popup has closed does nothing.
                _closePopupCts = null;
                _popup.TryAgain -= buyAction;
            }
        }
        
        protected override void OnStop()
        {            
        }
            
        protected override void OnDispose()
        {
            _popup.Dispose();
        }
        
        private async void BuyReplayBonus(PaymentPage<object> paymentPage, Option<object> option)
        {
            // Logged as soon as the user asks to buy, before the outcome is known.
            _analytics.LogEvent(() => new MonetizationDialogUserActionCompletedEvent(paymentPage.GetBackgroundUrl(), option.skuData.id.ToString(), option.cost));
            
            PaymentFlowResult res;
            using (_overlayFactory.Show(ViewContext))
            {
                // gameId is sent as a constant string, and gameSubId comes from the GameId field.
                var createTransactionAdditionalParams = new[]
                {
                    new KeyValuePair<string, string>("gameId", "2"),
                    new KeyValuePair<string, string>("gameSubId", GameId.ToString())
                };
                
                // Passed as a function so PaymentFlow.Buy decides when, and whether, the
                // transaction is created.
                Func<Task<CreateTransactionResult>> createTransactionFunc = () => _paymentSystem.CreateTransaction(PaymentType.ReplayBonusGame, option.mobileProductName, option.cost, paymentPage.pageId, option.optionId, TransactionSourceType.ReplayBonusDialog, createTransactionAdditionalParams);

                res = await _paymentFlow.Buy(PaymentType.ReplayBonusGame, option.mobileProductName, option.cost, createTransactionFunc);
            }

            // Client or server restrictions and generic failures only show a popup. The offer
            // popup stays open, so the user can try again.
            switch (res.Status)
            {
                case PaymentFlowStatus.RestrictedByClient:
                    await _paymentPopups.ShowPaymentsRestrictedPopup(this);
                    break;

                case PaymentFlowStatus.RestrictedByServer:
                    await _paymentPopups.ShowPurchaseFailedPopup(this);
                    break;
                    
                case PaymentFlowStatus.CreateTransactionFailed:
                    await OnCreateTransactionFailed(res.CreateTransactionResult.Error);
                    break;
                
                case PaymentFlowStatus.Completed:
                    // The purchase flag and loyalty update are set before completing, so they are
                    // already in place when the result is delivered.
                    _gamerSettings.MadePurchaseInSlot = true;
                    _trsService.UpdateLoyaltyStatus();
                    Complete(new ReplayBonusResult { ReplayBonus = true, Share = false });
                    // Cancels the linked token, which ends the ViewContext.Show await in OnStart.
                    ClosePopup();
                    break;

                case PaymentFlowStatus.Failed:
                    await OnPurchaseFailed(res.Payment);
                    break;
            }
        }

        private async Task OnCreateTransactionFailed(string error)
        {
            // The already-purchased error shows its own notice and completes without a bonus. The
            // unavailable error completes after the generic failure popup. Any other error shows
            // that popup and leaves the offer open.
            if (error == "MONETIZATION_FEATURE_ALREADY_PURCHASED")
            {
                await ShowYouAlreadyBoughtPopup();
                Complete(new ReplayBonusResult { ReplayBonus = false, Share = false });
            }
            else
            {
                await _paymentPopups.ShowPurchaseFailedPopup(this);

                if (error == "MONETIZATION_FEATURE_UNAVAILABLE")
                {
                    Complete(new ReplayBonusResult { ReplayBonus = false, Share = false });
                }
            }
        }

        private async Task OnPurchaseFailed(IPayment<PaymentExtra> payment)
        {
            // Detects a store purchase reported as Purchased whose verification did not pass. Only
            // this case ends the controller, with WithError set. Other failures leave the offer
            // open for another attempt.
            var isVerifyFailed = payment.Purchase != null && payment.Purchase.Status == PurchaseStatus.Purchased && payment.VerifyStatus != VerifyStatus.Passed;
            
            await _paymentPopups.ChooseAndShowPurchaseFailedPopup(this, payment);

            if (isVerifyFailed)
            {
                Complete(new ReplayBonusResult { WithError = true, Share = false });
                ClosePopup();
            }
        }

        private async Task ShowYouAlreadyBoughtPopup()
        {
            // The notice is a medium oops popup with a single OK button.
            await this.CreateAndShowPopup(_overlayFactory, () => _uiFactory.CreateAndInitialize<PaymentResultPopup>().AsMediumOops("   OOPS...", "You've already played this bonus on another device", "OK"));
        }

        private void ClosePopup()
        {
            // The null-conditional makes this do nothing when no popup is being shown.
            _closePopupCts?.Cancel();
        }
    }
    
    /// <summary>
    /// Pairs an SR points amount with a respin type.
    /// </summary>
    public class BuyResult
    {
        public int SrPoints;        
        public BuyRespinType Type;
    }
}
