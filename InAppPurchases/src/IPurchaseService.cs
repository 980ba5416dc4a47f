using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace InAppPurchases
{
    /// <summary>
    /// A store's purchase flow: buy a product, list owned purchases and fulfill (consume) them.
    /// </summary>
    public interface IPurchaseService<TPurchase, TExtra>
        where TPurchase : Purchase
        where TExtra : class, new()
    {
        /// <summary>
        /// Raised for a purchase the store restores outside a Purchase call.
        /// </summary>
        event Action<TPurchase> PurchaseRestored;

        PurchaseType PurchaseType { get; }

        bool CanMakePayments { get; }

        Task<bool> Initialize();

        Task<bool> IsUnfulfilled(string productName);

        Task<IList<TPurchase>> GetPurchases(bool recovery);

        Task<TPurchase> Purchase(string productName, TExtra extra);

        Task<bool> Fulfill(TPurchase purchase, bool recovery);
    }
}
