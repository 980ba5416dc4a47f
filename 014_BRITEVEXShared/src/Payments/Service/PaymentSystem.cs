// SM.Shared.Payments.Service.PaymentSystem

using Core;
using SF.Common.UI;
using Core.Utils;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.PersonalOffers;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Payments.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BRITEVEX.Shared.Payments.Service
{
	/// <summary>
	/// Fetches payment pages and creates transactions through the lobby API. When an attempt fails,
	/// the reason is written to the log and to two analytics events, and a null page or an Error
	/// result is returned.
	/// </summary>
	public class PaymentSystem
	{
		private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("PaymentSystem");

		private readonly BRITEVEX.Shared.API.LobbyApi _lobbyApi;
		private readonly BRITEVEX.Shared.Common.ExecutionStrategies _executionStrategies;
		private readonly BRITEVEX.Shared.Analytics.IAdx _adx;
		private readonly BRITEVEX.Shared.Analytics.RenvatraAnalytics _analytics;

		/// <summary>
		/// Changed only by CheckDiscount, which runs only for Coins pages that have options.
		/// </summary>
		public bool HasDiscount
		{
			get;
			protected set;
		}

		/// <summary>
		/// Initialized with an empty delegate so that raising it needs no null check when there are
		/// no subscribers.
		/// </summary>
		public event Action PaymentPageUpdated = delegate
		{
		};

		public PaymentSystem(BRITEVEX.Shared.API.LobbyApi lobbyApi, BRITEVEX.Shared.Common.ExecutionStrategies executionStrategies, BRITEVEX.Shared.Analytics.IAdx adx, BRITEVEX.Shared.Analytics.RenvatraAnalytics analytics)
		{
			this._lobbyApi = lobbyApi;
			this._executionStrategies = executionStrategies;
			this._adx = adx;
			this._analytics = analytics;
		}

		protected void CheckDiscount<TSkuData>(List<Option<TSkuData>> options)
		{
			// Any option whose absolute discountPercentage exceeds 1e-5 counts, so 0.000001 is
			// treated as no discount and 10 as a discount. An empty list gives false. The event is
			// raised whether or not the value changed.
			this.HasDiscount = options.Any((Option<TSkuData> o) => Math.Abs(o.discountPercentage) > 1E-05);
			this.PaymentPageUpdated();
		}
				
		public async Task<GetPaymentPageResponse<TSkuData>> UpdatePaymentPage<TSkuData>(PaymentPageType paymentPageType, IList<KeyValuePair<string, string>> additionalParameters, IViewContext viewContext, CancellationToken stopToken)
		{
			// Wraps the call only in the recoverable-exception strategy, with no no-internet
			// retry. It returns the whole response, possibly null, without logging a failure.
			GetPaymentPageResponse<TSkuData> result = await Exec.AsyncBlock(() => this._lobbyApi.GetPaymentPage<TSkuData>(paymentPageType, ScreenResolutionType.Medium, additionalParameters, true)).With(delegate(Func<Task<GetPaymentPageResponse<TSkuData>>> func)
			{
				return this._executionStrategies.ReturnOnRecoverableException(func, null);
			}).Build();
			// Non-Coins pages, and Coins pages without options, leave HasDiscount at its previous
			// value.
			if (result != null && result.paymentPage != null && result.paymentPage.options.Count > 0)
			{
				if (PaymentPageType.Coins == paymentPageType)
				{
					this.CheckDiscount<TSkuData>(result.paymentPage.options);
				}
			}
			return result;
		}

		public async Task<PaymentPage<TSkuData>> GetPaymentPage<TSkuData>(PaymentPageType paymentPageType, IList<KeyValuePair<string, string>> additionalParameters, IViewContext viewContext, CancellationToken stopToken, bool retryNoInternet = true)
		{
			string reason;
			// retryNoInternet decides whether the no-internet retry strategy, tied to viewContext
			// and stopToken, is attached to this builder alongside the recoverable-exception
			// strategy.
			var pendingResult = (Exec.AsyncBlock(() => this._lobbyApi.GetPaymentPage<TSkuData>(paymentPageType, ScreenResolutionType.Medium, additionalParameters, true)));
			if (retryNoInternet)
			{
				pendingResult.With(delegate(Func<Task<GetPaymentPageResponse<TSkuData>>> func)
				{
					return this._executionStrategies.RetryIfNoInternetWithPopup(func, viewContext, default(GetPaymentPageResponse<TSkuData>), stopToken);
				});
			}
			var result = await pendingResult.With(delegate(Func<Task<GetPaymentPageResponse<TSkuData>>> func)
				{
					return this._executionStrategies.ReturnOnRecoverableException(func, null);
				}).Build();
			if (result != null && result.paymentPage != null && result.paymentPage.options.Count > 0)
			{
				if (PaymentPageType.Coins == paymentPageType)
				{
					this.CheckDiscount<TSkuData>(result.paymentPage.options);
				}

				// Success needs a response, a page and at least one option; the method returns the
				// page itself, not the response.
				return result.paymentPage;
			}

			// The checks run in the same order as the success test, so the first missing part is
			// reported. For example, a page with zero options gives "PaymentPage has no options.".
			if (result == null)
			{
				reason = "Response is (null).";
			}
			else if (result.paymentPage == null)
			{
				reason = "PaymentPage is (null).";
			}
			else
			{
				reason = "PaymentPage has no options.";
			}

			PaymentSystem.Log.Error(string.Format("Payment/{0}/GET_PAYMENTPAGE_FAILED: Reason = {1}", paymentPageType, reason), null);

			// Each failure is reported to both analytics channels, the string event with value 0
			// and the typed event, and then null is returned, so callers must check for null.
			this._analytics.LogEvent(string.Format("Payment/{0}/GET_PAYMENTPAGE_FAILED", paymentPageType), "(empty)", reason, 0);
			this._analytics.LogEvent(() => new GetPaymentPageFailedEvent(paymentPageType, reason));

			return null;
		}

		public Task<PaymentPage<TSkuData>> GetPaymentPage<TSkuData>(PaymentPageType paymentPageType, IViewContext ViewContext, CancellationToken StopToken)
		{
			// Delegates with no extra parameters and with the no-internet retry turned on.
			return GetPaymentPage<TSkuData>(paymentPageType, new KeyValuePair<string, string>[0], ViewContext, StopToken);
		}

		public Task<PaymentPage<TSkuData>> GetPaymentPage<TSkuData>(PaymentPageType paymentPageType, KeyValuePair<string, string> additionalParameter, IViewContext viewContext, CancellationToken stopToken, bool retryNoInternet = true)
		{
			// Wraps the single parameter in a one-element array.
			return GetPaymentPage<TSkuData>(paymentPageType, new[] { additionalParameter }, viewContext, stopToken, retryNoInternet);
		}

		public Task<CreateTransactionResult> CreateTransaction(PaymentType paymentType, string mobileProductName, double cost, int paymentPageId, int paymentOptionId, TransactionSourceType transactionSourceType = TransactionSourceType.Unknown, params KeyValuePair<string, string>[] additionalParams)
		{
			// The cast is what selects the IList overload. Without it, an array argument binds to
			// this params overload again and recurses.
			return CreateTransaction(paymentType, mobileProductName, cost, paymentPageId, paymentOptionId, transactionSourceType, (IList<KeyValuePair<string, string>>) additionalParams);
		}

		public async Task<CreateTransactionResult> CreateTransaction(PaymentType paymentType, string mobileProductName, double cost, int paymentPageId, int paymentOptionId, TransactionSourceType transactionSourceType, IList<KeyValuePair<string, string>> additionalParams)
		{
			string reason;
			// The ad event is awaited before the API call, so an exception from it propagates and
			// no transaction is created.
			await this._adx.SendEvent("begin_pp_purchase", null);
			this._analytics.LogEvent(() => new UserBuyActionEvent(transactionSourceType));
			bool networkError = false;
			UniformResponse<TransactionStatusResponse> response;
			try
			{
				response = await _lobbyApi.CreateTransaction(paymentPageId, paymentOptionId, transactionSourceType, additionalParams);
			}
			catch (BadResponseException e)
			{
				Log.Error("Failed to create transaction", e);
				// Only BadResponseException sets networkError, which later replaces the reason.
				// Other exception types are not caught here and propagate.
				networkError = true;
				response     = null;
			}
			catch (AppException e)
			{
				Log.Error("Failed to create transaction", e);
				response = null;
			}
			// Success needs ErrorCode 0, a non-empty ticket, and a status that is empty or "OK".
			// Only TransactionId is set, so OfferId and GameId stay null.
			if (response != null && response.Data != null && response.ErrorCode == 0L && !string.IsNullOrEmpty(response.Data.transactionTicket))
			{
				if (string.IsNullOrEmpty(response.Data.status) || response.Data.status == "OK")
				{
					return new CreateTransactionResult
					{
						TransactionId = response.Data.transactionTicket
					};
				}
			}

			// The status is checked before ErrorCode, so a response with ErrorCode 5 and status
			// "DECLINED" reports "DECLINED".
			if (response == null)
			{
				reason = "Response is (null)";
			}
			else if (response.Data == null)
			{
				reason = "Response data is (null)";
			}
			else if (!string.IsNullOrEmpty(response.Data.status) && !(response.Data.status == "OK"))
			{
				reason = response.Data.status;
			}
			else if (response.ErrorCode != 0L)
			{
				reason = string.Format("ErrorCode = {0}", response.ErrorCode);
			}
			else if (string.IsNullOrEmpty(response.Data.transactionTicket))
			{
				reason = string.Format("transactionTicket is (null)", response.ErrorCode);
			}
			else
			{
				reason = "(empty)";
			}

      // A network error overrides the reason chosen above.
      if (networkError)
      {
        reason = "Network error. Connection lost";
      }

      PaymentSystem.Log.Error(string.Format("Payment/{0}/CREATE_TRANSACTION_FAILED: ProductName = {1}, Reason = {2}", paymentType, mobileProductName, reason), null);


			// Cost is formatted invariantly with two decimals, so 4.99 gives the label
			// "product/4.99". The value is Math.Round of cost, which rounds halves to even: 4.99
			// becomes 5, 2.5 becomes 2.
			this._analytics.LogEvent(string.Format("Payment/{0}/CREATE_TRANSACTION_FAILED", paymentType), mobileProductName + "/" + cost.ToString("F2", CultureInfo.InvariantCulture), reason, (int)Math.Round(cost));
			this._analytics.LogEvent(() => new CreateTransactionFailedEvent(paymentType, mobileProductName, cost.ToString("F2", CultureInfo.InvariantCulture), reason));
			// A failure result carries only Error; TransactionId stays null.
			return new CreateTransactionResult
			{
				Error = reason,
			};
		}

		public async Task<CreateTransactionResult> CreateTransactionFromOffer(long offerId, string mobileProductName, double cost)
		{
			string reason;
			// Both ad events are awaited one after the other before the purchase request is sent.
			await this._adx.SendEvent("buy_in_po", null);

			await this._adx.SendEvent("begin_pp_purchase", null);

			this._analytics.LogEvent(() => new UserBuyActionEvent(TransactionSourceType.PersonalizedOffer));
			UniformResponse<PurchaseOfferResponse> response;
			try
			{
				// Only AppException is caught here, so there is no separate network-error reason
				// for offers.
				response = await _lobbyApi.PurchaseOffer(offerId, mobileProductName);
			}
			catch (AppException e)
			{
				Log.Error("Failed to create transaction for offer", e);
				response = null;
			}

      		// Only a tran_id greater than zero means success, and it is converted to the string
      		// TransactionId.
      		if (response != null && response.Data != null && response.Data.tran_id > 0L)
			{
				return new CreateTransactionResult
				{
					TransactionId = response.Data.tran_id.ToString()
				};
			}

			if (response == null)
			{
				reason = "Response is (null)";
			}
			else if (response.Data == null)
			{
				reason = "Response data is (null)";
			}
			else
			{
				// A zero or negative tran_id is reported as the error code, so -3 gives "ErrorCode
				// = -3".
				reason = string.Format("ErrorCode = {0}", response.Data.tran_id);
			}

			// Offer failures are logged as warnings rather than errors, and analytics uses the
			// fixed type "PersonalOffer".
			PaymentSystem.Log.Warn(string.Format("Payment/PersonalOffer/CREATE_TRANSACTION_FAILED: ProductName = {0}, Reason = {1}", mobileProductName, reason), null);

			this._analytics.LogEvent("Payment/PersonalOffer/CREATE_TRANSACTION_FAILED", mobileProductName + "/" + cost.ToString("F2", CultureInfo.InvariantCulture), reason, (int)Math.Round(cost));
			this._analytics.LogEvent(() => new CreateTransactionFailedEvent("PersonalOffer", mobileProductName, cost.ToString("F2", CultureInfo.InvariantCulture), reason));

			return new CreateTransactionResult
			{
				Error = reason,
			};
		}
	}
}
