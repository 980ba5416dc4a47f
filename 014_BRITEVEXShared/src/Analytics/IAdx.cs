/*
 * Analytics client: an asynchronous Initialize, a referral returned as a Task, named events with
 * optional data, and sale events that carry a payment.
 */
using System.Threading.Tasks;
using InAppPurchases;
using BRITEVEX.Shared.Payments.Service;

namespace BRITEVEX.Shared.Analytics
{
    public interface IAdx
    {
        Task Initialize();

        Task<string> Referral { get; }

        Task SendEvent(string eventname, string data = null);

        Task SendSaleEvent(string data, IPayment<PaymentExtra> payment);
    }
}
