/*
 * Runs a paid machine-unlock offer for Game and reports the outcome as a MachineUnlockResult.
 * OnStart fetches the UnlockMachine payment page under a loading overlay, picks the option whose
 * gameSubId matches Game.GameId, fills the popup created in OnInitialize and waits on it. A buy
 * click runs BuyMachineUnlock, which hands a deferred transaction request to PaymentFlow.Buy and
 * branches on its status. The purchase handlers close the waiting popup by cancelling
 * _closePopupCts, which OnStart creates and clears. The file also holds small result types used by
 * payment flows.
 */
using System.Collections.Generic;
using Core;
using DynamicConfig;
using InAppPurchases;
using Evtero;
using Newtonsoft.Json;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Benefits;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.Payments.View;
using BRITEVEX.Shared.TotalRewardsSocial;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BRITEVEX.Shared.Payments.Controller
{
	public class BuyCoinsResult
	{
		public readonly double Cost;
		public readonly long PurchasedAmount;
		public readonly int SrPoints;
		public readonly string TransactionId;

		/// <summary>
		/// Every field is left at 0 or empty.
		/// </summary>
		public BuyCoinsResult()
			: this(0, 0, 0, string.Empty)
		{
		}

		/// <summary>
		/// Cost and SrPoints default to 0.
		/// </summary>
		public BuyCoinsResult(long purchasedAmount, string transactionId)
			: this(0, purchasedAmount, 0, transactionId)
		{
		}

		public BuyCoinsResult(long purchasedAmount)
			: this(0, purchasedAmount, 0, string.Empty)
		{
		}

		public BuyCoinsResult(double cost, long purchasedAmount, int srPoints, string transactionId)
		{
			Cost = cost;
			PurchasedAmount = purchasedAmount;
			SrPoints = srPoints;
			TransactionId = transactionId;
		}

		/// <summary>
		/// One shared instance with zero amounts and an empty transaction id.
		/// </summary>
		public static BuyCoinsResult Empty = new BuyCoinsResult();
	}

	public class MachineUnlockResult
	{
		public bool IsUnlocked;
		public bool PlayNow;
	}

	public class BuyMachineUnlockController : ControllerWithResultBase<MachineUnlockResult>
	{
		private readonly PaymentFlow _paymentFlow;
		private readonly PaymentSystem _paymentSystem;
		private readonly PaymentPopups _paymentPopups;
		private readonly UIFactory _uiFactory;
		private readonly IOverlayFactory _overlayFactory;
		private readonly IDynamicConfig _dynamicConfig;
		private readonly RenvatraAnalytics _analytics;
		private readonly IAdx _adx;
        private readonly TrsService _trsService;
		private readonly TrsUiCustomizer _trsUiCustomizer;
		private readonly BenefitsUICustomizer _benefitsUiCustomizer;
		/// <summary>
		/// Created in OnInitialize, reused by OnStart and disposed in OnDispose.
		/// </summary>
		private BuyMachineUnlockPopup _popup;
		/// <summary>
		/// Only non-null while OnStart waits on the popup, so ClosePopup can end that wait from the
		/// purchase handlers.
		/// </summary>
		private CancellationTokenSource _closePopupCts;

		public BuyMachineUnlockController(PaymentFlow paymentFlow,
            PaymentSystem paymentSystem,
            PaymentPopups paymentPopups,
            UIFactory uiFactory,
            IOverlayFactory overlayFactory,
            IDynamicConfig dynamicConfig,
            RenvatraAnalytics analytics,
            IAdx adx,
            TrsService trsService,
			TrsUiCustomizer trsUiCustomizer,
			BenefitsUICustomizer benefitsUiCustomizer)
		{
			_paymentFlow = paymentFlow;
			_paymentSystem = paymentSystem;
			_paymentPopups = paymentPopups;
			_uiFactory = uiFactory;
			_overlayFactory = overlayFactory;
			_dynamicConfig = dynamicConfig;
			_analytics = analytics;
			_adx = adx;
			_trsService = trsService;
			_trsUiCustomizer = trsUiCustomizer;
			_benefitsUiCustomizer = benefitsUiCustomizer;
		}

		/// <summary>
		/// Must be set before OnInitialize, since it is copied into the popup there and read again
		/// in OnStart and the purchase handlers.
		/// </summary>
		public GameModel Game { get; set; }

		protected override void OnInitialize()
		{
			_popup = _uiFactory.CreateAndInitialize<BuyMachineUnlockPopup>();
			_benefitsUiCustomizer.ApplyBenefits(_popup);
			_popup.GameInfo = Game;
		}

		protected override async void OnStart()
		{
			PaymentPage<GameData> paymentPage;

			using (_overlayFactory.Show(ViewContext))
			{
				// No extra query parameters are sent; the overlay stays up only for the fetch.
				paymentPage = await _paymentSystem.GetPaymentPage<GameData>(PaymentPageType.UnlockMachine, new KeyValuePair<string, string>[0], ViewContext, StopToken, true);
			}

			// A missing page or options list logs an impression failure with empty values, shows
			// the failure popup and completes as not unlocked.
			if (paymentPage == null || paymentPage.options == null)
			{
				_analytics.LogEvent(() => new MonitezationDialogImpressionFailEvent(string.Empty, string.Empty, 0));
				await _paymentPopups.ShowPurchaseFailedPopup(this);
				Complete(new MachineUnlockResult
				{
					IsUnlocked = false
				});
				return;
			}

			// Find returns the first match or null; with GameId 42, the option whose gameSubId is
			// 42 is used.
			var option = paymentPage.options.Find(o => o.skuData.data.gameSubId == Game.GameId);

			if (option == null)
			{
				_analytics.LogEvent(() => new MonitezationDialogImpressionFailEvent(string.Empty, string.Empty, 0));
				await _paymentPopups.ShowPurchaseFailedPopup(this);
				Complete(new MachineUnlockResult
				{
					IsUnlocked = false
				});
			}
			else 
			{
				_analytics.LogEvent(() => new MonitezationDialogImpressionSuccessEvent(paymentPage.GetBackgroundUrl(), option.skuData.id.ToString(), option.cost));

				string description;

				// The key becomes "unlock_machine_descriptions:42" for GameId 42; a missing entry
				// gives an empty description.
				if (!_dynamicConfig.TryGet($"unlock_machine_descriptions:{Game.GameId}", out description))
				{
					description = string.Empty;
				}
				
				using (_overlayFactory.Show(ViewContext))
				{
					await _popup.Initialize(option.cost, description);
				}
				
				_trsUiCustomizer.Customize(_popup, option.srPoints);
				
				// Kept in a variable so the finally block removes the same delegate it added.
				Action showNowclicked = () => BuyMachineUnlock(paymentPage, option);
				try
				{
					_popup.BuyClicked += showNowclicked;

					_closePopupCts = new CancellationTokenSource();
					// Linked so the wait ends on either the controller's stop token or ClosePopup.
					var closePopupCts = CancellationTokenSource.CreateLinkedTokenSource(StopToken, _closePopupCts.Token);

					_analytics.TrackUI(string.Format("/pay-to-unlock/{0}/unlock-now-machine-pop-up/", Game.Name));

					var popupResult = await ViewContext.Show(_popup, closePopupCts.Token);
					// A popup that finishes by itself completes the flow as not unlocked and logs
					// a cancelled action.
					if (popupResult.IsCompleted)
					{
						Complete(new MachineUnlockResult
						{
							IsUnlocked = false
						});

                        _analytics.LogEvent(() => new MonetizationDialogUserActionCancelledEvent(paymentPage.GetBackgroundUrl(), option.skuData.id.ToString(), option.cost));
					}
				}
				finally
				{
					// Cleared so a later ClosePopup call cancels nothing.
					_closePopupCts = null;
					_popup.BuyClicked -= showNowclicked;
				}
			}
		}

		/// <summary>
		/// Runs on each buy click while the popup is shown.
		/// </summary>
		private async void BuyMachineUnlock(PaymentPage<GameData> paymentPage, Option<GameData> option)
		{
			_analytics.LogEvent(() => new MonetizationDialogUserActionCompletedEvent(paymentPage.GetBackgroundUrl(), option.skuData.id.ToString(), option.cost));

			PaymentFlowResult res;
			using (_overlayFactory.Show(ViewContext))
			{
				// Transaction creation is wrapped in a Func so PaymentFlow.Buy decides when, or
				// whether, to call it.
				var requestTransactionData = new Func<Task<CreateTransactionResult>>(() => _paymentSystem.CreateTransaction(PaymentType.UnlockMachine,
																															option.mobileProductName,
																															option.cost,
																															paymentPage.pageId,
																															option.optionId,
																															TransactionSourceType.BuyMachineUnlockDialog,
																															new KeyValuePair<string, string>[0]));

				res = await _paymentFlow.Buy(PaymentType.UnlockMachine,
													option.mobileProductName,
													option.cost,
													requestTransactionData);
			}

			// A status without a case does nothing here, and the popup stays open.
			switch (res.Status)
			{
				case PaymentFlowStatus.RestrictedByClient:
					await _paymentPopups.ShowPaymentsRestrictedPopup(this);
					break;
				case PaymentFlowStatus.RestrictedByServer:
					await _paymentPopups.ShowPurchaseFailedPopup(this);
					break;
				//purchase hasnt even begun
				case PaymentFlowStatus.CreateTransactionFailed:
					// This error code shows the already-bought message instead of the generic
					// failure; neither branch completes the controller.
					if (res.CreateTransactionResult.Error == "MONETIZATION_FEATURE_ALREADY_PURCHASED")
					{
						await ShowYouAlreadyBoughtPopup();
					}
					else
					{
						await _paymentPopups.ShowPurchaseFailedPopup(this);
					}
					break;
				case PaymentFlowStatus.Completed: //purchase completed and verified 
					await OnPurchaseCompleted();
					break;
				case PaymentFlowStatus.Failed:
					await OnPurchaseFailed(res.Payment);
					break;
			}
		}

		private async Task OnPurchaseCompleted()
		{
			// Loyalty status is refreshed before the unlock popup is closed.
			_trsService.UpdateLoyaltyStatus();
			ClosePopup();

			using (_overlayFactory.Show(ViewContext))
			{
				await _adx.SendEvent("machine_unlock_paid", null);
			}

			_analytics.TrackUI(string.Format("/pay-to-unlock/{0}/unlock-now-machine-pop-up/new-game-opened-pop-up/", Game.Name));

			
			Func<ItIsYoursPopup> createPopup = () => _uiFactory.CreateAndInitialize<ItIsYoursPopup>();

			// If creation is cancelled, playNow stays false but the unlock is still reported as
			// done.
			var createResult = await this.Create(_overlayFactory, createPopup);

            bool playNow=false;

			if (!createResult.IsCancelled)
			{
				var popup = createResult.Result;

				try
				{
					using (_overlayFactory.Show(ViewContext))
					{
						await popup.Initialize(Game);
					}

					var showResult = await ViewContext.Show(popup, StopToken);
					// Play now is true only when the popup completes; a stop-token end leaves it
					// false.
					playNow = showResult.IsCompleted;
				}
				finally
				{
					// The popup is disposed even when Initialize or Show throws.
					if (popup != null)
					{
						popup.Dispose();
					}
				}
			}

			Complete(new MachineUnlockResult
			{
				IsUnlocked = true,
				PlayNow = playNow
			});
		}

		private async Task OnPurchaseFailed(IPayment<PaymentExtra> payment)
		{
			// The store reports the item as purchased but verification did not succeed.
			var isVerifyFailed = payment.Purchase != null
								 && payment.Purchase.Status == PurchaseStatus.Purchased
								 && payment.VerifyStatus != VerifyStatus.Verified;

			// Only this case closes the offer popup and completes as not unlocked; other failures
			// leave the popup open for another try.
			if (isVerifyFailed)
			{
				ClosePopup();
			}

			// The failure popup is awaited before completing, so the user sees it first.
			await _paymentPopups.ChooseAndShowPurchaseFailedPopup(this, payment);

			if (isVerifyFailed)
			{
				Complete(new MachineUnlockResult
				{
					IsUnlocked = false
				});
			}
		}

		private async Task ShowYouAlreadyBoughtPopup()
		{
			await this.CreateAndShowPopup(_overlayFactory, () => _uiFactory.CreateAndInitialize<PaymentResultPopup>().AsMediumOops("   OOPS...",
																																"You've already bought this machine",
																																"OK"));
		}

		protected override void OnStop()
		{
		}

		protected override void OnDispose()
		{
			_popup.Dispose();
		}

		private void ClosePopup()
		{
			// Read into a local because the finally block in OnStart can null the field.
			var closePopupCts = _closePopupCts;
			if (closePopupCts != null)
			{
				closePopupCts.Cancel();
			}
		}
	}

	public class ReplayBonusResult
	{
		public bool ReplayBonus;
		public bool Share;
		public bool WithError;
	}
}
