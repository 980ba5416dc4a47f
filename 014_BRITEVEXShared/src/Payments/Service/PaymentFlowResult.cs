/*
 * Bundles the final status of a payment flow with the transaction-creation result and the payment
 * it produced.
 */
using InAppPurchases;

namespace BRITEVEX.Shared.Payments.Service
{
	public class PaymentFlowResult
	{
		public PaymentFlowStatus Status;

		public CreateTransactionResult CreateTransactionResult;

		public IPayment<PaymentExtra> Payment;
	}
}
