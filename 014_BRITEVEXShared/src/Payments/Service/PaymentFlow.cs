/*
 * Runs one purchase attempt from its permission checks to a final PaymentFlowStatus. The
 * server-wide switch in PaymentSettings is checked first, then the payment service's local
 * CanMakePayments, then the caller's factory creates a server transaction. Its ids and the session
 * user id go into a PaymentExtra for the store purchase through IPaymentService. The purchase
 * status and verify status are then mapped to an outcome. Each stage logs and sends an analytics
 * event named Payment/{type}/{STAGE}, and the session user is marked as a payer after a verified
 * purchase.
 */
using System.Threading.Tasks;
using InAppPurchases;
using SF.Common.Logging;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Shared.Payments.Service
{
    public class PaymentFlow
    {
        private const LogCategory BaseCategory = LogCategory.Payment;
        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("PaymentFlow", null);

        private readonly IPaymentService<PaymentExtra> _paymentService;
        private readonly PaymentSettings _paymentSettings;
        private readonly GameSession _gameSession;
        private readonly RenvatraAnalytics _analytics;

        public PaymentFlow(IPaymentService<PaymentExtra> paymentService, PaymentSettings paymentSettings, GameSession gameSession, RenvatraAnalytics analytics)
        {
            _paymentService = paymentService;
            _paymentSettings = paymentSettings;
            _gameSession = gameSession;
            _analytics = analytics;
        }

        /// <summary>
        ///     Покупка
        /// </summary>
        public async Task<PaymentFlowResult> Buy(PaymentType paymentType,
            string mobileProductName,
            double cost,
            System.Func<Task<CreateTransactionResult>> createTransactionFactory)
        {
            // The same result object is returned from every exit and filled in step by step. On an
            // early return, CreateTransactionResult and Payment stay unset, which shows how far
            // the flow got.
            PaymentFlowResult buyResult = new PaymentFlowResult();

            // сервер включил/выключил платежи для всех
            if (_paymentSettings.IsDisabled)
            {
                // Checked before anything else, so a disabled server creates no transaction and
                // sends no STARTED event.
                Log.Warn(BaseCategory, string.Format("Payment/{0}/DISABLED: ProductName = {1}", paymentType, mobileProductName));
                // The label joins product and cost with invariant two-decimal formatting, and the
                // value is the rounded cost. For cost 4.5 the label is "name/4.50" and the value
                // is 4, because Math.Round defaults to rounding half to even.
                _analytics.LogEvent(string.Format("Payment/{0}/DISABLED", paymentType),
                    mobileProductName + "/" + cost.ToString("F2", System.Globalization.CultureInfo.InvariantCulture),
                    "(empty)", (int)System.Math.Round(cost));
                buyResult.Status = PaymentFlowStatus.RestrictedByServer;
                return buyResult;
            }

            // локальное разрешение на покупки
            if (_paymentService.CanMakePayments == false)
            {
                // Logged as an error, unlike the server switch, which is only a warning.
                Log.Error(BaseCategory, string.Format("Payment/{0}/RESTRICTED: ProductName = {1}", paymentType, mobileProductName));
                _analytics.LogEvent(string.Format("Payment/{0}/RESTRICTED", paymentType),
                    mobileProductName + "/" + cost.ToString("F2", System.Globalization.CultureInfo.InvariantCulture),
                    "(empty)", (int)System.Math.Round(cost));
                buyResult.Status = PaymentFlowStatus.RestrictedByClient;
                return buyResult;
            }

            // STARTED is sent only after both permission checks pass, so the STARTED count
            // excludes DISABLED and RESTRICTED attempts.
            Log.Trace(BaseCategory | LogCategory.Transaction | LogCategory.Flow, string.Format("Payment/{0}/STARTED: ProductName = {1}", paymentType, mobileProductName));
            _analytics.LogEvent(string.Format("Payment/{0}/STARTED", paymentType),
                mobileProductName + "/" + cost.ToString("F2", System.Globalization.CultureInfo.InvariantCulture),
                "(empty)", (int)System.Math.Round(cost));

            // Any exception thrown by the caller's factory propagates out of Buy, and no analytics
            // event is sent for it.
            buyResult.CreateTransactionResult = await createTransactionFactory();
            string transactionId = buyResult.CreateTransactionResult.TransactionId;

            // A null or empty transaction id ends the flow before the store is contacted, with no
            // analytics event for this exit.
            if (string.IsNullOrEmpty(transactionId))
            {
                buyResult.Status = PaymentFlowStatus.CreateTransactionFailed;
                return buyResult;
            }

            // Carries the server transaction, offer and game ids plus the current session's user
            // id along with the store payment.
            var extra = new PaymentExtra
            {
                PaymentType = paymentType,
                TransactionId = transactionId,
                OfferId = buyResult.CreateTransactionResult.OfferId,
                GameId = buyResult.CreateTransactionResult.GameId,
                UserId = _gameSession.Session.UserId
            };
            IPayment<PaymentExtra> payment = await _paymentService.Buy(mobileProductName, extra);
            buyResult.Payment = payment;

            // A null Purchase means the store returned no purchase, so only the payment-level
            // Error goes into the analytics label.
            if (payment.Purchase == null)
            {
                Log.Error(BaseCategory, string.Format("Payment/{0}/PURCHASE_FAILED: {1}", paymentType, payment));
                _analytics.LogEvent(string.Format("Payment/{0}/PURCHASE_FAILED", paymentType),
                    mobileProductName + "/" + cost.ToString("F2", System.Globalization.CultureInfo.InvariantCulture),
                    payment.Error.ToString(), (int)System.Math.Round(cost));
                buyResult.Status = PaymentFlowStatus.Failed;
            }
            else
            {
                // Purchased counts as success only when verification also passes. Canceled has its
                // own status, and every other purchase status is treated as a failure.
                switch (payment.Purchase.Status)
                {
                    case PurchaseStatus.Purchased:
                        {
                            if (payment.VerifyStatus == VerifyStatus.Verified)
                            {
                                Log.Trace(BaseCategory, string.Format("Payment/{0}/SUCCESS: {1}", paymentType, payment));
                                _analytics.LogEvent(string.Format("Payment/{0}/SUCCESS", paymentType),
                                    mobileProductName + "/" + cost.ToString("F2", System.Globalization.CultureInfo.InvariantCulture),
                                    "(empty)", (int)System.Math.Round(cost));

                                // A revenue transaction is reported only on this verified-success
                                // path.
                                _analytics.SendTransaction(payment, paymentType.ToString(), cost);

                                // мы не проверяем что пользователь был payer
                                // потому что даже бесплатные покупки переводят его в payer
                                if (!_gameSession.UserInfo.is_payer)
                                {
                                    _gameSession.UserInfo.is_payer = true;
                                }

                                buyResult.Status = PaymentFlowStatus.Completed;
                            }
                            else
                            {
                                Log.Error(BaseCategory, string.Format("Payment/{0}/VERIFY_FAILED: {1}", paymentType, payment));
                                // The failure label has the form
                                // "paymentError|purchaseError|verifyStatus", which captures all
                                // three error sources in one string.
                                _analytics.LogEvent(string.Format("Payment/{0}/VERIFY_FAILED", paymentType),
                                    mobileProductName + "/" + cost.ToString("F2", System.Globalization.CultureInfo.InvariantCulture),
                                    string.Format("{0}|{1}|{2}", payment.Error, payment.Purchase.Error, payment.VerifyStatus),
                                    (int)System.Math.Round(cost));

                                // For VerifyLost, both the VERIFY_FAILED event and an extra LOST
                                // event are sent. The resulting status is still Failed.
                                if (payment.VerifyStatus == VerifyStatus.VerifyLost)
                                {
                                    Log.Error(BaseCategory, string.Format("Payment/{0}/LOST: {1}", paymentType, payment));
                                    _analytics.LogEvent(string.Format("Payment/{0}/LOST", paymentType),
                                        mobileProductName + "/" + cost.ToString("F2", System.Globalization.CultureInfo.InvariantCulture),
                                        string.Format("{0}|{1}|{2}", payment.Error, payment.Purchase.Error, payment.VerifyStatus),
                                        (int)System.Math.Round(cost));
                                }

                                buyResult.Status = PaymentFlowStatus.Failed;
                            }
                            break;
                        }
                    case PurchaseStatus.Canceled:
                        {
                            Log.Trace(BaseCategory, string.Format("Payment/{0}/CANCELED: {1}", paymentType, payment));
                            _analytics.LogEvent(string.Format("Payment/{0}/CANCELED", paymentType),
                                mobileProductName + "/" + cost.ToString("F2", System.Globalization.CultureInfo.InvariantCulture),
                                "(empty)", (int)System.Math.Round(cost));
                            // Cancellation is reported separately from failure, and it is logged
                            // as a trace rather than an error.
                            buyResult.Status = PaymentFlowStatus.Canceled;
                            break;
                        }
                    // Any other purchase status falls through here and uses the same
                    // PURCHASE_FAILED event name as the null-purchase case, but with the
                    // three-part error label.
                    default:
                        {
                            Log.Error(BaseCategory, string.Format("Payment/{0}/PURCHASE_FAILED: {1}", paymentType, payment));
                            _analytics.LogEvent(string.Format("Payment/{0}/PURCHASE_FAILED", paymentType),
                                mobileProductName + "/" + cost.ToString("F2", System.Globalization.CultureInfo.InvariantCulture),
                                string.Format("{0}|{1}|{2}", payment.Error, payment.Purchase.Error, payment.VerifyStatus),
                                (int)System.Math.Round(cost));
                            buyResult.Status = PaymentFlowStatus.Failed;
                        }
                        break;
                }
            }
            return buyResult;
        }
    }
}
