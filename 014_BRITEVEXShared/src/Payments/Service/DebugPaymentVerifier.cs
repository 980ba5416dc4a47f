/*
 * Wraps the normal payment verifier with two static switches that force a failed verification. One
 * fails before the server is contacted, the other after the base verification has finished. The
 * switches are process-wide statics, so setting one affects every instance and every purchase
 * type.
 */
using InAppPurchases;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Common.Model;
using System;
using System.Threading.Tasks;

namespace BRITEVEX.Shared.Payments.Service
{
	public class DebugPaymentVerifierSettings
	{
		public static bool VerifyTransactionFailBeforeUpdate;
		public static bool VerifyTransactionFailAfterUpdate;
	}

	public class DebugPaymentVerifier<TPurchase> : PaymentVerifier<TPurchase> where TPurchase : Purchase
	{
		public DebugPaymentVerifier(IPaymentServiceApi api, IBalance balance, PaymentSettings settings, IVerifyPurchaseObserver<TPurchase, PaymentExtra> verifyPurchaseObserver)
			: base(api, balance, settings, verifyPurchaseObserver)
		{
		}

		public override async Task Verify(Payment<TPurchase, PaymentExtra> payment)
		{
			if (DebugPaymentVerifierSettings.VerifyTransactionFailBeforeUpdate == true)
			{
				// Returns without calling base, so no server verification takes place for this
				// payment.
				payment.VerifyStatus     = VerifyStatus.Failed;
				payment.ErrorDescription = "DEVELOPER TEST BEFORE UPDATE";
				return;
			}

			await base.Verify(payment);

			if (DebugPaymentVerifierSettings.VerifyTransactionFailAfterUpdate == true)
			{
				// Overwrites whatever result base produced, including a successful one.
				payment.VerifyStatus     = VerifyStatus.Failed;
				payment.ErrorDescription = "DEVELOPER TEST AFTER UPDATE";
			}
		}
	}
}
