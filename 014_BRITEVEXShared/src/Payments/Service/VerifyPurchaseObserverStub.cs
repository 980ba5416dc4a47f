/*
 * Implements the purchase verification observer with three empty callbacks, for places that need
 * an IVerifyPurchaseObserver but should not react to transaction updates or status checks. TExtra
 * must be a class with a parameterless constructor.
 */
using InAppPurchases;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Payments.Model;

namespace BRITEVEX.Shared.Payments.Service
{
	public class VerifyPurchaseObserverStub<TPurchase, TExtra> : IVerifyPurchaseObserver<TPurchase, TExtra>
		where TPurchase : Purchase
		where TExtra : class, new()
	{
		public void OnUpdateTransactionCompleted(Payment<TPurchase, TExtra> payment, ApiResponse<TransactionStatusResponse> response)
		{
		}

		public void OnGetTransactionStatusInProcess(Payment<TPurchase, TExtra> payment, ApiResponse<TransactionStatusResponse> response)
		{
		}

		public void OnGetTransactionStatusCompleted(Payment<TPurchase, TExtra> payment, ApiResponse<TransactionStatusResponse> response)
		{
		}
	}
}
