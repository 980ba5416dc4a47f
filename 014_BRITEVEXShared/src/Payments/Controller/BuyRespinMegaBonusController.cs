/*
 * Runs a purchase dialog that offers a mega-bonus respin and, optionally, a golden spin, and
 * finishes with a BuyResult. OnStart loads the payment pages behind a loading overlay and logs
 * impressions. It then raises PaymentPagesReceived and waits on a TaskCompletionSource until a
 * purchase, a cancel confirmation or a failure fills it. BuyRespin, BuyGoldenSpin and Cancel read
 * the pages and options that OnStart stores, so they are meant to be called only after the event
 * has fired. Every outcome uses TrySetResult, so the first result wins and later ones are ignored.
 */
namespace BRITEVEX.Shared.Payments.Controller
{
	using Evtero;
	using System;
	using Common.Views.Overlays;
	using Analytics;
	using Analytics.EventStreaming.Events;
	using Model;
	using InAppPurchases;
	using Service;
	using SF.Common;
	using SF.Common.Controllers.Infra;
	using SF.Common.UI;
	using System.Threading;
	using System.Reactive.Disposables;
	using System.Threading.Tasks;
	using global::Core;
	using TotalRewardsSocial.Service;
	using View;

	public class BuyRespinMegaBonusController : ControllerWithResultBase<BuyResult>
	{
		private readonly PaymentFlow _paymentFlow;
		private readonly PaymentSystem _paymentSystem;
		private readonly PaymentPopups _paymentPopups;
		private readonly UIFactory _uiFactory;
		private readonly IOverlayFactory _overlayFactory;
		private readonly RenvatraAnalytics _analytics;
		private readonly IAdx _adx;
		private readonly TrsService _trsService;

		/// <summary>
		/// Created in OnStart just before the event is raised; the purchase and cancel paths
		/// complete it, and OnStart turns its value into the controller's result.
		/// </summary>
		private TaskCompletionSource<BuyResult> _resultTcs;
		private PaymentPage<object> _respinPaymentPage;
		private Option<object> _respinOption;
		private PaymentPage<object> _goldenSpinPaymentPage;
		private Option<object> _goldenSpinOption;

		public event Action<Option<object>, Option<object>> PaymentPagesReceived = delegate {};

		public BuyRespinMegaBonusController(PaymentFlow paymentFlow, PaymentSystem paymentSystem,
			PaymentPopups paymentPopups, UIFactory uiFactory, IOverlayFactory overlayFactory, RenvatraAnalytics analytics, IAdx adx, TrsService trsService)
		{
			_paymentFlow = paymentFlow;
			_paymentSystem = paymentSystem;
			_paymentPopups = paymentPopups;
			_uiFactory = uiFactory;
			_overlayFactory = overlayFactory;
			_analytics = analytics;
			_adx = adx;
			_trsService = trsService;
		}

		/// <summary>
		/// Must be set before start: it decides whether a separate golden-spin page is fetched, and
		/// Cancel reads it again to choose which offer to log and buy.
		/// </summary>
		public bool RequestGoldenSpin { get; set; }

		protected override void OnInitialize()
		{
		}

		protected override async void OnStart()
		{
			PaymentPage<object> respinPaymentPage;
			PaymentPage<object> goldenSpinPaymentPage;

			// The overlay stays up while both page requests run and is removed once both have been
			// awaited.
			using (_overlayFactory.Show(ViewContext))
			{
				Task<PaymentPage<object>> respinPaymentPageTask = _paymentSystem.GetPaymentPage<object>(PaymentPageType.ReSpinMegaBonus,
					ViewContext: ViewContext,
					StopToken: StopToken);

				// Without a golden-spin request, the same respin task is reused, so both awaits
				// yield the respin page and both option fields end up holding the respin offer.
				Task<PaymentPage<object>> goldenSpinPaymentPageTask = RequestGoldenSpin
					? _paymentSystem.GetPaymentPage<object>(PaymentPageType.GoldenSpin, ViewContext: ViewContext, StopToken: StopToken)
					: respinPaymentPageTask;

				respinPaymentPage = await respinPaymentPageTask;
				goldenSpinPaymentPage = await goldenSpinPaymentPageTask;
			}

			// If either page is missing or empty, the controller ends with None and the event is
			// never raised, so no options reach subscribers.
			if (respinPaymentPage == null || respinPaymentPage.options == null || respinPaymentPage.options.Count == 0 ||
				goldenSpinPaymentPage == null || goldenSpinPaymentPage.options == null || goldenSpinPaymentPage.options.Count == 0)
			{
				_analytics.LogEvent(() => new MonitezationDialogImpressionFailEvent(string.Empty, string.Empty, 0D));
				Complete(new BuyResult { Type = BuyRespinType.None });
				return;
			}

			_respinPaymentPage = respinPaymentPage;
			// Only the first option of each page is offered.
			_respinOption = respinPaymentPage.options[0];

			_analytics.LogEvent(() => new MonitezationDialogImpressionSuccessEvent(
				_respinPaymentPage.GetBackgroundUrl(),
				_respinOption.skuData.id.ToString(),
				_respinOption.cost));

			_goldenSpinPaymentPage = goldenSpinPaymentPage;
			_goldenSpinOption = goldenSpinPaymentPage.options[0];

			_analytics.LogEvent(() => new MonitezationDialogImpressionSuccessEvent(
				_goldenSpinPaymentPage.GetBackgroundUrl(),
				_goldenSpinOption.skuData.id.ToString(),
				_goldenSpinOption.cost));

			_resultTcs = new TaskCompletionSource<BuyResult>();
			PaymentPagesReceived(_respinOption, _goldenSpinOption);

			BuyResult result;
			
			try
			{
				// Suspends until a buy or cancel path sets the result; a cancelled task is treated
				// the same as no result.
				result = await _resultTcs.Task;
			}
			catch (OperationCanceledException)
			{
				result = null;
			}
			
			Complete(result ?? new BuyResult { Type = BuyRespinType.None });
		}

		protected override void OnStop()
		{
		}

		protected override void OnDispose()
		{
		}

		public void BuyRespin()
		{
			BuyRespinMegaBonus(_respinPaymentPage, _respinOption, PaymentType.ReSpinMegaBonus, TransactionSourceType.RespinMegaBonusDialog);
		}

		public void BuyGoldenSpin()
		{
			BuyRespinMegaBonus(_goldenSpinPaymentPage, _goldenSpinOption, PaymentType.GoldenSpin, TransactionSourceType.GoldenSpinMegaBonus);
		}

		/// <summary>
		/// Logs a cancel for the offer that RequestGoldenSpin selects, then shows an are-you-sure
		/// popup. The popup's buy button restarts the same purchase while the popup stays open. If
		/// the popup's creation is cancelled, or the user closes it normally, the dialog ends with
		/// None.
		/// </summary>
		public async void Cancel(double maxValue)
		{
			PaymentPage<object> paymentPage = RequestGoldenSpin ? _goldenSpinPaymentPage : _respinPaymentPage;
			Option<object> option = RequestGoldenSpin ? _goldenSpinOption : _respinOption;

			_analytics.LogEvent(() => new MonetizationDialogUserActionCancelledEvent(
					paymentPage.GetBackgroundUrl(),
					option.skuData.id.ToString(),
					option.cost));

			OperationResult<AreYouSurePopup> result = await this.Create(_overlayFactory,
				() => _uiFactory.CreateAndInitialize<AreYouSurePopup>().With(maxValue, _goldenSpinOption.cost));

			if (result.IsCancelled)
			{
				_resultTcs.TrySetResult(new BuyResult { Type = BuyRespinType.None });
				return;
			}

			AreYouSurePopup popup = result.Result;

			using (popup)
			{
				popup.BuyRespinMegaBonusClick += () =>
				{
					if (RequestGoldenSpin)
					{
						BuyGoldenSpin();
					}
					else
					{
						BuyRespin();
					}
				};

				try
				{
					// Stored in a field so that OnPurchaseCompleted can close this popup after a
					// successful buy; linking it with StopToken also closes the popup when the
					// controller stops.
					_closePopupCts = new CancellationTokenSource();
				
					CancellationTokenSource stopTokenSource =
						CancellationTokenSource.CreateLinkedTokenSource(StopToken, _closePopupCts.Token);
				
					OperationResult<Unit> yesResult = await ViewContext.Show(popup, stopTokenSource.Token);
					// A successful purchase closes the popup through the token rather than
					// completing it, so this branch is skipped in that case and the purchase
					// result stands.
					if (yesResult.IsCompleted)
					{
						_resultTcs.TrySetResult(new BuyResult { Type = BuyRespinType.None });

						_analytics.LogEvent(() => new MonetizationDialogUserActionCancelledEvent(
							_goldenSpinPaymentPage.localizedImagesUrls == null
								? ""
								: _goldenSpinPaymentPage.localizedImagesUrls.backgroundUrl ?? "",
							_goldenSpinOption.skuData.id.ToString(),
							_goldenSpinOption.cost));
					}
				}
				finally
				{
					_closePopupCts = null;
				}
			}
		}

		private CancellationTokenSource _closePopupCts;

		/// <summary>
		/// Shared buy path: logs the user action, runs the payment flow behind an overlay, then
		/// handles the status. Restricted statuses and ordinary transaction failures only show a
		/// popup and leave the result unset, so the dialog stays open for another try.
		/// </summary>
		private async void BuyRespinMegaBonus(PaymentPage<object> paymentPage, Option<object> option, PaymentType paymentType, TransactionSourceType transactionSourceType)
		{
			_analytics.LogEvent(() => new MonetizationDialogUserActionCompletedEvent(
					paymentPage.GetBackgroundUrl(),
					option.skuData.id.ToString(),
					option.cost));

			PaymentFlowResult res;

			using (_overlayFactory.Show(ViewContext))
			{
				// Passed as a delegate so that the payment flow decides when, or whether, the
				// server transaction is created.
				Func<Task<CreateTransactionResult>> CreateTransaction =
					() => _paymentSystem.CreateTransaction(
						paymentType,
						option.mobileProductName,
						option.cost,
						paymentPage.pageId,
						option.optionId,
						transactionSourceType);

				res = await _paymentFlow.Buy(paymentType, option.mobileProductName, option.cost, CreateTransaction);
			}

			switch (res.Status)
			{
				case PaymentFlowStatus.RestrictedByClient:
					await _paymentPopups.ShowPaymentsRestrictedPopup(this);
					break;

				case PaymentFlowStatus.RestrictedByServer:
					await _paymentPopups.ShowPurchaseFailedPopup(this);
					break;

				case PaymentFlowStatus.CreateTransactionFailed:
					// This specific server error shows the already-bought popup and ends the
					// dialog; any other transaction error only shows the generic failure popup.
					if (res.CreateTransactionResult.Error == "MONETIZATION_FEATURE_ALREADY_PURCHASED")
					{
						await ShowYouAlreadyBoughtPopup();
                        _resultTcs.TrySetResult(new BuyResult { Type = BuyRespinType.None });
					}
					else
						await _paymentPopups.ShowPurchaseFailedPopup(this);
					break;

				case PaymentFlowStatus.Completed:
					await OnPurchaseCompleted(res.Payment, option);
					break;

				case PaymentFlowStatus.Failed:
					await _paymentPopups.ChooseAndShowPurchaseFailedPopup(this, res.Payment);
					_resultTcs.TrySetResult(new BuyResult { Type = BuyRespinType.None });
					break;
			}
		}
		
		/// <summary>
		/// Sends the ADX event behind an overlay, closes a pending are-you-sure popup, refreshes
		/// loyalty status and then sets the result. For example, a payment whose type is
		/// ReSpinMegaBonus gives Respin, and any other type gives GoldenSpin; either way the
		/// option's srPoints are passed along.
		/// </summary>
		private async Task OnPurchaseCompleted(IPayment<PaymentExtra> payment, Option<object> option)
		{
			using (_overlayFactory.Show(ViewContext))
			{
				await _adx.SendEvent("respin_megabonus_paid");
			}

			if (_closePopupCts != null)
			{
				_closePopupCts.Cancel();
				_closePopupCts = null;
			}

			_trsService.UpdateLoyaltyStatus();

			_resultTcs.TrySetResult(new BuyResult
			{
                Type = payment.Extra.PaymentType == PaymentType.ReSpinMegaBonus ?
                    BuyRespinType.Respin :
                    BuyRespinType.GoldenSpin,
                SrPoints = option.srPoints
			});
		}

		/// <summary>
		/// Completes when the user dismisses the popup.
		/// </summary>
		private async Task ShowYouAlreadyBoughtPopup()
		{
			await this.CreateAndShowPopup<Unit>(_overlayFactory, () => _uiFactory
				.CreateAndInitialize<PaymentResultPopup>()
				.AsMediumOops(
					title: "   OOPS...",
					text: "You've already played this bonus on another device.",
					ok: "OK"));
		}
	}
}
