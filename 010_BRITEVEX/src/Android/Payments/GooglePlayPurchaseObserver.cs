/*
 * Observer for Google Play billing events (setup, purchase queries, store view, purchase, consume)
 * and for server verification and payment-progress events. GooglePaymentsModule registers one
 * shared instance under all three observer interfaces. Every handler returns without acting, so
 * each notification is accepted and has no effect. The event-streaming and payment-context fields
 * are readonly, and no constructor shown assigns them.
 */
using InAppPurchases;
using InAppPurchases.GooglePlay;
using SF.Common.EventStreaming;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using XLog;

namespace BRITEVEX.Android.Payments
{
	public class GooglePlayPurchaseObserver : IGooglePlayPurchaseObserver,
		IVerifyPurchaseObserver<GooglePlayPurchase, PaymentExtra>,
		IPaymentObserver<GooglePlayPurchase, PaymentExtra>
	{
		private readonly IEventStreaming _eventStreaming;
		private readonly PaymentContext<GooglePlayPurchase, PaymentExtra> _paymentContext;

		#region Implementation of IGooglePlayPurchaseObserver

		/// <summary>
		/// Billing setup callbacks: started, completed, failed; all have no effect.
		/// </summary>
		public void OnInitStarted()
		{
		}

		public void OnInitCompleted()
		{
		}

		public void OnInitFailed()
		{
		}

		/// <summary>
		/// The recovery flag marks calls from a recovery pass over existing purchases; the flag is
		/// ignored here, as it is in the consume callbacks.
		/// </summary>
		public void OnGetPurchasesCompleted(string response, bool recovery)
		{
		}

		public void OnGetPurchasesFailed(string message, bool recovery)
		{
		}

		public void OnLaunchStoreViewCompleted(string response)
		{
		}

		public void OnLaunchStoreViewFailed(string message)
		{
		}

		public void OnPurchaseCompleted(string response)
		{
		}

		public void OnPurchaseCanceled(string response)
		{
		}

		public void OnPurchaseFailed(string response, string message)
		{
		}

		public void OnPurchaseConsumed(bool recovery)
		{
		}

		public void OnPurchaseConsumeFailed(string message, bool recovery)
		{
		}

		#endregion

		#region Implementation of IPaymentObserver<GooglePlayPurchase,PaymentExtra>

		/// <summary>
		/// Server-side transaction callbacks receive both the payment and the API response; none of
		/// the data is read.
		/// </summary>
		public void OnUpdateTransactionCompleted(Payment<GooglePlayPurchase, PaymentExtra> payment,
			ApiResponse<TransactionStatusResponse> apiResponse)
		{
		}

		public void OnGetTransactionStatusInProcess(
			Payment<GooglePlayPurchase, PaymentExtra> payment,
			ApiResponse<TransactionStatusResponse> apiResponse)
		{
		}

		public void OnGetTransactionStatusCompleted(
			Payment<GooglePlayPurchase, PaymentExtra> payment,
			ApiResponse<TransactionStatusResponse> apiResponse)
		{
		}

		/// <summary>
		/// Payment progress and final result callbacks; both have empty bodies.
		/// </summary>
		public void OnPaymentInProcess(
			Payment<GooglePlayPurchase, PaymentExtra> payment)
		{
		}

		public void OnPaymentResult(
			Payment<GooglePlayPurchase, PaymentExtra> payment)
		{
		}

		#endregion

		#region EventStreaming

		/// <summary>
		/// Takes a factory rather than a built event, so an event object is created only if the
		/// factory is invoked; this body invokes none.
		/// </summary>
		private void LogEvent(
			System.Func<ESEventBase> factory)
		{
		}

		#endregion

		private static readonly Logger Log = LogManager.Default.GetLogger("GooglePlayPurchaseObserver");
	}
}
