/*
 * Builds Payment objects for a product name, either from caller-supplied extra data or by pairing
 * an existing purchase with a fresh PaymentExtra that holds only default values.
 */
using InAppPurchases;

namespace BRITEVEX.Shared.Payments.Service
{
    public class PaymentFactory<TPurchase> : IPaymentFactory<TPurchase, PaymentExtra>
        where TPurchase : Purchase
    {
        public Payment<TPurchase, PaymentExtra> Create(string productName, PaymentExtra extra)
        {
            return new Payment<TPurchase, PaymentExtra>(productName, extra);
        }

        public Payment<TPurchase, PaymentExtra> Create(string productName, TPurchase purchase)
        {
            return new Payment<TPurchase, PaymentExtra>(productName, new PaymentExtra()) { Purchase = purchase };
        }
    }
}
