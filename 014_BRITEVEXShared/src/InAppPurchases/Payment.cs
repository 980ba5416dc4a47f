using System;
using System.Collections.Generic;

namespace InAppPurchases
{
    public class Payment<TPurchase, TExtra> : IPayment<TExtra>
        where TPurchase : Purchase
        where TExtra : class, new()
    {
        public Payment(string productName, TExtra extra)
        {
            PaymentId = Guid.NewGuid().ToString("N");
            ProductName = productName;
            Extra = extra;
        }

        public string PaymentId { get; set; }
        public string ProductName { get; set; }
        public TExtra Extra { get; set; }
        public TPurchase Purchase { get; set; }
        public PaymentError Error { get; set; }
        public string ErrorDescription { get; set; }
        public VerifyStatus VerifyStatus { get; set; }
        public PaymentWarning Warning { get; set; }
        public bool IsRecovery { get; set; }

        Purchase IPayment<TExtra>.Purchase
        {
            get { return Purchase; }
        }

        /// <summary>
        /// A copy of the purchase's values, empty while there is no purchase.
        /// </summary>
        public IDictionary<string, string> GetValidationValues()
        {
            return Purchase != null ? new Dictionary<string, string>(Purchase.GetValues()) : new Dictionary<string, string>();
        }

        public override string ToString()
        {
            return $"Payment {PaymentId} of '{ProductName}': Error: {Error}, ErrorDescription: {ErrorDescription}, VerifyStatus: {VerifyStatus}, Purchase: [{Purchase}], Extra: [{Extra}]";
        }
    }
}
