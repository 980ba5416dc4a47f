/*
 * Keeps a persisted list of purchases recovered by the payment service until the caller has
 * handled them. The constructor subscribes to the service's recovered and recover-failed events
 * and loads the list stored under the "PaymentRecoverInfos" key. On a recovery the record is
 * added, the whole list is written back and PurchaseRecovered is raised. The caller later passes
 * the record to Handle, which logs analytics, removes it and saves again. Failed recoveries are
 * only logged and never stored. Dispose detaches both handlers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Core.Settings;
using InAppPurchases;
using SF.Common.Logging;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Payments.Model;
using XLog;

namespace BRITEVEX.Shared.Payments.Service
{
    public class PaymentRecoverMonitor : IDisposable
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("PaymentRecoverMonitor");

        private const LogCategory BaseCategory = LogCategory.Payment | LogCategory.Recovery;

        private readonly IPaymentService<PaymentExtra> _paymentService;
        private readonly IKeyValueStorage _keyValueStorage;
        private readonly RenvatraAnalytics _analytics;
        private readonly List<PaymentRecoverInfo> _paymentRecoverInfos;

        /// <summary>
        /// The no-op default handler lets the event be raised without a null check even when nobody
        /// has subscribed.
        /// </summary>
        public event Action<PaymentRecoverInfo> PurchaseRecovered = _ => { };

        public PaymentRecoverMonitor(IPaymentService<PaymentExtra> paymentService, IKeyValueStorage keyValueStorage, RenvatraAnalytics analytics)
        {
            _paymentService = paymentService;
            _keyValueStorage = keyValueStorage;
            _analytics = analytics;

            _paymentService.PurchaseRecovered += OnPaymentServicePurchaseRecovered;
            _paymentService.PurchaseRecoverFailed += OnPaymentServicePurchaseRecoverFailed;

            // The fallback and the ?? both produce an empty array, so the list always exists even
            // if nothing was stored or the stored value is null.
            var paymentRecoverInfos = keyValueStorage.Get<PaymentRecoverInfo[]>("PaymentRecoverInfos", new PaymentRecoverInfo[] { }) ?? new PaymentRecoverInfo[] { };
            _paymentRecoverInfos = new List<PaymentRecoverInfo>(paymentRecoverInfos);
        }

        public IReadOnlyCollection<PaymentRecoverInfo> PaymentRecoverInfos => _paymentRecoverInfos;

        /// <summary>
        /// Reports one recovered purchase, then removes it and persists the rest. Remove matches by
        /// reference, so pass an instance from PaymentRecoverInfos. Any other instance leaves the
        /// list unchanged, although storage is still rewritten.
        /// </summary>
        public void Handle(PaymentRecoverInfo paymentRecoverInfo)
        {
            var payment = paymentRecoverInfo.Payment;
            var response = paymentRecoverInfo.Status;
            var paymentType = (PaymentPageType)response.paymentPageTypeId;

            Log.Trace(LogCategory.Payment, $"Payment/{paymentType}/RECOVERED: {payment}");

            // With cost 4.99 the label ends in "/4.99" (invariant culture, two decimals) and the
            // value is Math.Round(4.99) = 5. Math.Round rounds halves to even, so 2.5 gives 2.
            _analytics.LogEvent($"Payment/{paymentType}/RECOVERED", $"{payment.ProductName}/{response.cost.ToString("F2", CultureInfo.InvariantCulture)}", "", (int)Math.Round(response.cost));
            _analytics.SendTransaction(payment, paymentType.ToString(), response.cost);

            _paymentRecoverInfos.Remove(paymentRecoverInfo);
            _keyValueStorage.Put("PaymentRecoverInfos", _paymentRecoverInfos.ToArray());
        }

        public void Dispose()
        {
            _paymentService.PurchaseRecovered -= OnPaymentServicePurchaseRecovered;
            _paymentService.PurchaseRecoverFailed -= OnPaymentServicePurchaseRecoverFailed;
        }

        private void OnPaymentServicePurchaseRecovered(IPayment<PaymentExtra> payment)
        {
            var item = new PaymentRecoverInfo
            {
                Payment = payment,
                Status = payment.Extra.TransactionStatusResponse,
            };
            // The record is saved before the event fires, so it stays in storage until Handle
            // removes it.
            _paymentRecoverInfos.Add(item);
            _keyValueStorage.Put("PaymentRecoverInfos", _paymentRecoverInfos.ToArray());
            PurchaseRecovered(item);
        }

        /// <summary>
        /// When a status response exists, two events are sent, RECOVERY-FAILED and LOST, tagged
        /// with the page type and carrying the transaction status. Without one, the events carry no
        /// type and use payment.Error instead.
        /// </summary>
        private void OnPaymentServicePurchaseRecoverFailed(IPayment<PaymentExtra> payment)
        {
            if (payment.Extra.TransactionStatusResponse != null)
            {
                var paymentType = (PaymentPageType)payment.Extra.TransactionStatusResponse.paymentPageTypeId;
                Log.Error(BaseCategory, $"Payment/{paymentType}/RECOVERY-FAILED: {payment}");

                _analytics.LogEvent($"Payment/{paymentType}/RECOVERY-FAILED", $"{payment.ProductName}/{payment.Extra.TransactionStatusResponse.cost.ToString("F2", CultureInfo.InvariantCulture)}", payment.Extra.TransactionStatus, (int)Math.Round(payment.Extra.TransactionStatusResponse.cost));
                _analytics.LogEvent($"Payment/{paymentType}/LOST", $"{payment.ProductName}/{payment.Extra.TransactionStatusResponse.cost.ToString("F2", CultureInfo.InvariantCulture)}", payment.Extra.TransactionStatus, (int)Math.Round(payment.Extra.TransactionStatusResponse.cost));
            }
            else
            {
                Log.Error(BaseCategory, $"Payment/RECOVERY-FAILED: {payment}");

                _analytics.LogEvent($"Payment/RECOVERY-FAILED", payment.ProductName, payment.Error.ToString());
                _analytics.LogEvent($"Payment/RECOVERY-LOST", payment.ProductName, payment.Error.ToString());
            }
        }
    }

    public class PaymentRecoverInfo
    {
        public IPayment<PaymentExtra> Payment;
        public TransactionStatusResponse Status;
    }
}
