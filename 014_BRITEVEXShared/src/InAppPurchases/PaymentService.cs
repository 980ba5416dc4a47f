using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using XLog;

namespace InAppPurchases
{
    /// <summary>
    /// Buys a product in the store, has the purchase verified and fulfills it once verified. A
    /// payment stays in storage until its verification is settled, so RunRecovery verifies it
    /// again on a later start.
    /// </summary>
    public class PaymentService<TPurchase, TExtra> : IPaymentService<TExtra>
        where TPurchase : Purchase
        where TExtra : class, new()
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("PaymentService");

        private readonly IPurchaseService<TPurchase, TExtra> _purchaseService;
        private readonly IPaymentFactory<TPurchase, TExtra> _paymentFactory;
        private readonly IPaymentStorage<TPurchase, TExtra> _paymentStorage;
        private readonly IPaymentVerifier<TPurchase, TExtra> _paymentVerifier;
        private readonly IPaymentObserver<TPurchase, TExtra> _paymentObserver;

        public event Action<IPayment<TExtra>> PurchaseRecovered = _ => { };
        public event Action<IPayment<TExtra>> PurchaseRecoverFailed = _ => { };

        public PaymentService(
            IPurchaseService<TPurchase, TExtra> purchaseService,
            IPaymentFactory<TPurchase, TExtra> paymentFactory,
            IPaymentStorage<TPurchase, TExtra> paymentStorage,
            IPaymentVerifier<TPurchase, TExtra> paymentVerifier,
            IPaymentObserver<TPurchase, TExtra> paymentObserver)
        {
            _purchaseService = purchaseService;
            _paymentFactory = paymentFactory;
            _paymentStorage = paymentStorage;
            _paymentVerifier = paymentVerifier;
            _paymentObserver = paymentObserver;
        }

        public bool CanMakePayments
        {
            get { return _purchaseService.CanMakePayments; }
        }

        public Task<bool> Initialize()
        {
            return _purchaseService.Initialize();
        }

        public async Task<IPayment<TExtra>> Buy(string productName, TExtra extra)
        {
            var payment = _paymentFactory.Create(productName, extra);
            _paymentObserver.OnPaymentInProcess(payment);
            _paymentStorage.Add(payment);

            try
            {
                payment.Purchase = await _purchaseService.Purchase(productName, extra).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.Error("Purchase of '{0}' failed: {1}", productName, e);
                payment.Error = PaymentError.PurchaseFailed;
                payment.ErrorDescription = e.Message;
            }

            if (payment.Purchase != null && payment.Purchase.Status == PurchaseStatus.Succeeded)
            {
                _paymentStorage.Update(payment);
                await VerifyAndFulfill(payment, false).ConfigureAwait(false);
            }

            if (IsSettled(payment))
            {
                _paymentStorage.Remove(payment);
            }

            _paymentObserver.OnPaymentResult(payment);
            return payment;
        }

        /// <summary>
        /// Each purchase the store still holds is matched to its stored payment by product name (a
        /// new payment when none is stored) and verified again; stored payments the store holds
        /// no purchase for are dropped.
        /// </summary>
        public async Task RunRecovery(CancellationToken cancellationToken)
        {
            var purchases = await _purchaseService.GetPurchases(true).ConfigureAwait(false);
            var stored = _paymentStorage.GetAll().ToList();

            foreach (var purchase in purchases)
            {
                cancellationToken.ThrowIfCancellationRequested();

                var payment = stored.FirstOrDefault(p => p.ProductName == purchase.ProductName);
                if (payment != null)
                {
                    stored.Remove(payment);
                    payment.Purchase = purchase;
                }
                else
                {
                    payment = _paymentFactory.Create(purchase.ProductName, purchase);
                    _paymentStorage.Add(payment);
                }
                payment.IsRecovery = true;

                await VerifyAndFulfill(payment, true).ConfigureAwait(false);

                if (!IsSettled(payment))
                {
                    _paymentStorage.Update(payment);
                    continue;
                }

                _paymentStorage.Remove(payment);
                if (payment.VerifyStatus == VerifyStatus.Verified)
                {
                    PurchaseRecovered(payment);
                }
                else
                {
                    PurchaseRecoverFailed(payment);
                }
            }

            foreach (var payment in stored)
            {
                Log.Info("No store purchase for the stored payment, dropped: {0}", payment);
                _paymentStorage.Remove(payment);
            }
        }

        /// <summary>
        /// A payment whose verification is to be retried or could not be made stays stored.
        /// </summary>
        private static bool IsSettled(Payment<TPurchase, TExtra> payment)
        {
            return payment.VerifyStatus != VerifyStatus.NeedRetry && payment.VerifyStatus != VerifyStatus.VerifyLost;
        }

        private async Task VerifyAndFulfill(Payment<TPurchase, TExtra> payment, bool recovery)
        {
            try
            {
                await _paymentVerifier.Verify(payment).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.Error("Verification of {0} failed: {1}", payment, e);
                payment.VerifyStatus = VerifyStatus.VerifyLost;
                payment.ErrorDescription = e.Message;
                return;
            }

            if (payment.VerifyStatus == VerifyStatus.Verified)
            {
                await _purchaseService.Fulfill(payment.Purchase, recovery).ConfigureAwait(false);
            }
        }
    }
}
