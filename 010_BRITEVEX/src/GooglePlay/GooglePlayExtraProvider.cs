using InAppPurchases.GooglePlay;
using BRITEVEX.Shared.Payments.Service;

namespace BRITEVEX.GooglePlay
{
	/// <summary>
	/// The purchase carries its transaction id, so a purchase found later can be matched to it.
	/// </summary>
	public class GooglePlayExtraProvider : IGooglePlayExtraProvider<PaymentExtra>
	{
		public string GetDeveloperPayload(PaymentExtra extra)
		{
			return extra.TransactionId;
		}
	}
}
