/*
 * Runs the purchase of a piggy bank break and completes with the piggy bank balance that was
 * bought, or 0 when the flow fails. OnStart logs a click, fetches a payment token and a payment
 * page behind a loading overlay, and shows the popup for the first option. The popup's buy event
 * runs BuyBreakPiggyBank, which fetches a new token, runs the payment flow and branches on its
 * status. On success the break animation plays, then _closePopupCts is cancelled to close the
 * popup; _closePopupCts and _animator are the state that links the open popup to that handler.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using InAppPurchases;
using JetBrains.Annotations;
using Evtero;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Benefits;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.PiggyBank.Service;
using BRITEVEX.Shared.PiggyBank.View;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.TotalRewardsSocial;

namespace BRITEVEX.Shared.Payments.Controller
{
	public class BuyBreakPiggyBankController: ControllerWithResultBase<double>
	{	
		private readonly PaymentFlow _paymentFlow;
		private readonly PaymentSystem _paymentSystem;
		private readonly PaymentPopups _paymentPopups;
		private readonly GameSession _gameSession;
		private readonly UIFactory _uiFactory;
		private readonly IOverlayFactory _overlayFactory;
		private readonly RenvatraAnalytics _analytics;
		private readonly IPiggyBankService _piggyBankService;
		private readonly TrsService _trsService;
		private readonly TrsUiCustomizer _trsUiCustomizer;
		private readonly BenefitsUICustomizer _benefitsUiCustomizer;
		private readonly AppEventAggregator _appEventAggregator;

		/// <summary>
		/// Set only in OnPurchaseCompleted and otherwise 0, so a popup closed without a purchase
		/// completes with 0.
		/// </summary>
		private double _purchasedAmount;
		private BuyBreakPiggyBankPopup _popup;
		/// <summary>
		/// Linked with StopToken in OnStart; cancelling it closes the popup. It is null whenever no
		/// popup is showing.
		/// </summary>
		private CancellationTokenSource _closePopupCts;
		/// <summary>
		/// Non-null only while the break animation runs, so CancelAnimator has nothing to stop at
		/// other times.
		/// </summary>
		private PigBreakAnimator _animator;
		
		[UsedImplicitly]
		public ApplicationState UserLocation;


		public BuyBreakPiggyBankController(PaymentFlow paymentFlow, PaymentSystem paymentSystem, PaymentPopups paymentPopups, GameSession gameSession,
			UIFactory uiFactory, IOverlayFactory overlayFactory, RenvatraAnalytics analytics, IPiggyBankService piggyBankService, TrsService trsService, TrsUiCustomizer trsUiCustomizer,
			BenefitsUICustomizer benefitsUiCustomizer, AppEventAggregator appEventAggregator)
		{
			_paymentFlow = paymentFlow;
			_paymentSystem = paymentSystem;
			_paymentPopups = paymentPopups;
			_gameSession = gameSession;
			_uiFactory = uiFactory;
			_overlayFactory = overlayFactory;
			_analytics = analytics;
			_piggyBankService = piggyBankService;
			_trsService = trsService;
			_trsUiCustomizer = trsUiCustomizer;
			_benefitsUiCustomizer = benefitsUiCustomizer;
			_appEventAggregator = appEventAggregator;
		}


		protected override void OnInitialize()
		{
			_popup = _uiFactory.CreateAndInitialize<BuyBreakPiggyBankPopup>();
		}
		
		
		protected override async void OnStart()
		{
			// The analytics path depends on the x2 promo feature; {0} is filled with the
			// lowercased UserLocation name.
			string TrackHitName = _gameSession.IsFeatureEnabled(GameFeature.PromoPiggySeedX2) == true ? "/piggy_speed_x2_sp/{0}/click" : "/piggy/{0}/click";
			_analytics.TrackUI(string.Format(TrackHitName, UserLocation.ToString().ToLower()));
			string token;
			// The overlay is disposed when the using block ends, so it covers only the token
			// request.
			using (_overlayFactory.Show(ViewContext))
			{
				token = await _piggyBankService.GetPiggyBankPaymentToken();	
			}
			
			// A null or empty token leaves no way to request a payment page, so the flow shows a
			// failure and completes with 0.
			if (string.IsNullOrEmpty(token))
			{
				await _paymentPopups.ShowPurchaseFailedPopup(this);
				Complete(0); 
				return;		
			}
			PaymentPage<object> paymentPage;
			using (_overlayFactory.Show(ViewContext))
			{
				paymentPage = await _paymentSystem.GetPaymentPage<object>(PaymentPageType.BreakPiggyBank, new KeyValuePair<string, string>("token", token), ViewContext, StopToken, true);					
			}
			
			// A null page, a null option list and an empty list all count as failure; only
			// options[0] is used after this.
			if (paymentPage == null || paymentPage.options == null || paymentPage.options.Count == 0)
			{
				_analytics.LogEvent(() => new MonitezationDialogImpressionFailEvent(string.Empty, string.Empty, 0)); 
				await _paymentPopups.ShowPurchaseFailedPopup(this);
				Complete(0); 
				return;		
			}
			Option<object> option = paymentPage.options[0];

			_analytics.LogEvent(() => new MonitezationDialogImpressionSuccessEvent(
				paymentPage.GetBackgroundUrl(), option.skuData.id.ToString(), option.cost));

			// Kept in a variable so the same delegate can be removed in the finally block.
			Action clickHandler = () => BuyBreakPiggyBank(paymentPage, option);	
			_popup.BuyBreakPiggyBank += clickHandler;

			try
			{
				_closePopupCts = new CancellationTokenSource();
				// The popup closes when the controller is stopped or when _closePopupCts is
				// cancelled after a purchase or a verify failure.
				var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(StopToken, _closePopupCts.Token);

				_popup.SetAmountAndCost(_gameSession.PiggyBankBalance, option.cost);
				_trsUiCustomizer.CustomizeBefore(_popup, option.srPoints);
				_benefitsUiCustomizer.ApplyBenefits(_popup);

				var opResult = await ViewContext.Show(_popup, linkedCts.Token, 
					new GenericShowingBehavior
					{
						Flags = ShowingBehaviorOptions.UseFade,
						FadeSettings = { FadeCoefficient = 0.9f },
					});

				// The result is _purchasedAmount, which is still 0 unless a purchase finished. Any
				// running break animation is stopped and a cancel event is logged.
				if (opResult.IsCompleted == true)
				{
					Complete(_purchasedAmount);	
					CancelAnimator();
					_analytics.LogEvent(() => new MonetizationDialogUserActionCancelledEvent(
						paymentPage.GetBackgroundUrl(), option.skuData.id.ToString(), option.cost));
				}
			}
			finally
			{			
				// Clearing this makes OnPurchaseCompleted and ClosePopup skip the cancel once the
				// popup is gone.
				_closePopupCts = null;
				_popup.BuyBreakPiggyBank -= clickHandler;
			}
		}
		
		
		protected override void OnStop()
		{
		
		}


		protected override void OnDispose()
		{
			_popup.Dispose();
		}
		
		
		/// <summary>
		/// Runs on each buy click and requests a new token rather than reusing the one from
		/// OnStart.
		/// </summary>
		private async void BuyBreakPiggyBank(PaymentPage<object> paymentPage, Option<object> option)
		{
			_analytics.LogEvent(() => new MonetizationDialogUserActionCompletedEvent(
				paymentPage.GetBackgroundUrl(), option.skuData.id.ToString(), option.cost));

			// Starts the first pig animation; the CreateTransactionFailed, Failed and Canceled
			// branches reset it with Pig_Default.
			_popup.Pig_Anim1();
			
			string token;
			using (_overlayFactory.Show(ViewContext))
			{
				token = await _piggyBankService.GetPiggyBankPaymentToken();	
			}
			
			if (string.IsNullOrEmpty(token))
			{
				await _paymentPopups.ShowPurchaseFailedPopup(this);
				Complete(0); 
				return;		
			}

			PaymentFlowResult res;
			using (_overlayFactory.Show(ViewContext))
			{
				// Transaction creation is wrapped in a delegate, so _paymentFlow.Buy decides when
				// to call it.
				Func<Task<CreateTransactionResult>> tokenFunc = () => _paymentSystem.CreateTransaction(
					PaymentType.BreakPiggyBank, option.mobileProductName, option.cost, paymentPage.pageId, 
					option.optionId, TransactionSourceType.PiggyBankDialog, new KeyValuePair<string, string>("token", token));
				res = await _paymentFlow.Buy(PaymentType.BreakPiggyBank, option.mobileProductName, option.cost, tokenFunc);
			}

			// In this switch only Completed and a verify-failed Failed complete the controller.
			// The other statuses leave the popup open for another try.
			switch (res.Status)
			{
				case PaymentFlowStatus.RestrictedByClient:
					await _paymentPopups.ShowPaymentsRestrictedPopup(this);
					break;

				case PaymentFlowStatus.RestrictedByServer:
					await _paymentPopups.ShowPurchaseFailedPopup(this);
					break;
					
				case PaymentFlowStatus.CreateTransactionFailed:
					_popup.Pig_Default();
					await _paymentPopups.ShowPurchaseFailedPopup(this);
					break;

				case PaymentFlowStatus.Completed:
					await OnPurchaseCompleted();
					break;

				case PaymentFlowStatus.Failed:
					await OnPurchaseFailed(res.Payment);
					break;

				case PaymentFlowStatus.Canceled:
					_popup.Pig_Default();
					break;
			}
		}
			

		private async Task OnPurchaseCompleted()
		{
			// The balance is read before the break, so the result is the amount just bought.
			_purchasedAmount = _gameSession.PiggyBankBalance;
			_popup.SetBreakMode(true);
			_animator = new PigBreakAnimator(_popup, () => 
			{ 
				_trsUiCustomizer.CustomizeAfter(_popup);
			});
				
			// If the animation is cancelled through CancelAnimator, the cancel exception is
			// swallowed, so the popup still closes and the controller still completes.
			try
			{			
				await _animator.Break();
			}
			catch (OperationCanceledException) { }
			finally
			{
				_animator = null;
			}

			// This is null if the popup has already closed.
			if (_closePopupCts != null)
			{
				_closePopupCts.Cancel();
				_closePopupCts = null;			
			}
			_trsService.UpdateLoyaltyStatus();
			Complete(_purchasedAmount);
		}


		private async Task OnPurchaseFailed(IPayment<PaymentExtra> payment)
		{
			_popup.Pig_Default();
			// A verify failure means the store purchase succeeded but verification did not. Only
			// then is the popup closed and the controller completed with 0; other failures keep
			// the popup open.
			bool isVerifyFailed = payment.Purchase != null && payment.Purchase.Status == PurchaseStatus.Successful && payment.VerifyStatus != VerifyStatus.Success;
			if (isVerifyFailed)
			{
				ClosePopup();
			}
			await _paymentPopups.ChooseAndShowPurchaseFailedPopup(this, payment);
			if (isVerifyFailed)
			{
				Complete(0);	
			}
		}


		private void CancelAnimator()
		{
			// A local copy means the null check and the Cancel call use the same reference.
			var animator = _animator;	
			if (animator != null)
			{			
				animator.Cancel();
			}
		}


		private void ClosePopup()
		{
			// Reads the field once, so the check and the Cancel call act on the same source.
			var closeCts = _closePopupCts;
			if (closeCts != null)
			{
				closeCts.Cancel();
			}
		} 
	}
}
