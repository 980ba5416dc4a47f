using System.Collections.Generic;

namespace InAppPurchases
{
    /// <summary>
    /// A store purchase of one product as a purchase service reports it.
    /// </summary>
    public abstract class Purchase
    {
        public string ProductName;
        public PurchaseStatus Status;
        public PurchaseError Error;
        public string ErrorDescription;
        public string UserFriendlyError;

        public abstract PurchaseType PurchaseType { get; }

        public abstract bool IsValid { get; }

        /// <summary>
        /// Keys of GetValues that identify the purchase.
        /// </summary>
        public abstract string[] GetUniqueKeys();

        /// <summary>
        /// Values sent to the server to verify the purchase.
        /// </summary>
        public abstract IDictionary<string, string> GetValues();

        public override string ToString()
        {
            return $"{PurchaseType} purchase of '{ProductName}': Status: {Status}, Error: {Error}, ErrorDescription: {ErrorDescription}";
        }
    }
}
