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
        bool CanMakePayments { get; }

        Task<bool> Initialize();

        Task<IList<TPurchase>> GetPurchases(bool recovery);

        Task<TPurchase> Purchase(string productName, TExtra extra);

        Task<bool> Fulfill(TPurchase purchase, bool recovery);
    }
}
