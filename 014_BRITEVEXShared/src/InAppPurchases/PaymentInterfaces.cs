using System;
using System.Threading;
using System.Threading.Tasks;

namespace InAppPurchases
{
    public interface IPaymentService
    {
        bool CanMakePayments { get; }

        Task<bool> Initialize();

        /// <summary>
        /// Verifies and fulfills the purchases left over from an earlier run.
        /// </summary>
        Task RunRecovery(CancellationToken cancellationToken);
    }

    public interface IPaymentService<TExtra> : IPaymentService where TExtra : class, new()
    {
        event Action<IPayment<TExtra>> PurchaseRecovered;
        event Action<IPayment<TExtra>> PurchaseRecoverFailed;

        Task<IPayment<TExtra>> Buy(string productName, TExtra extra);
    }

    public interface IPaymentFactory<TPurchase, TExtra>
        where TPurchase : Purchase
        where TExtra : class, new()
    {
        Payment<TPurchase, TExtra> Create(string productName, TExtra extra);
        Payment<TPurchase, TExtra> Create(string productName, TPurchase purchase);
    }

    public interface IPaymentStorage<TPurchase, TExtra>
        where TPurchase : Purchase
        where TExtra : class, new()
    {
        void Add(Payment<TPurchase, TExtra> payment);
        void Update(Payment<TPurchase, TExtra> payment);
        void Remove(Payment<TPurchase, TExtra> payment);
        Payment<TPurchase, TExtra>[] GetAll();
    }

    /// <summary>
    /// Sets the payment's VerifyStatus from the server's answer.
    /// </summary>
    public interface IPaymentVerifier<TPurchase, TExtra>
        where TPurchase : Purchase
        where TExtra : class, new()
    {
        Task Verify(Payment<TPurchase, TExtra> payment);
    }

    public interface IPaymentObserver<TPurchase, TExtra>
        where TPurchase : Purchase
        where TExtra : class, new()
    {
        void OnPaymentInProcess(Payment<TPurchase, TExtra> payment);
        void OnPaymentResult(Payment<TPurchase, TExtra> payment);
    }

    /// <summary>
    /// State shared by the payment services of one store.
    /// </summary>
    public class PaymentContext<TPurchase, TExtra>
        where TPurchase : Purchase
        where TExtra : class, new()
    {
    }
}
