/*
 * Confirms a store purchase with the payment server and turns the server's status string into a
 * VerifyStatus on the payment. Verify sends UpdateTransaction. If the answer is IN_PROCESS, it
 * polls GetTransactionStatus a bounded number of times with a pause between calls.
 * ProcessTransactionStatus maps each final status, and statuses that confirm delivery also update
 * the local balance. Missing responses, unknown statuses and TRANSACTION_NOT_FOUND give NeedRetry
 * until a timeout, counted from a timestamp kept in payment.Extra, turns them into Unrecoverable.
 * The observer receives an in-process call at each IN_PROCESS wait and one completion call at the
 * end.
 */
using System;
using System.Threading.Tasks;
using Core;
using InAppPurchases;
using SF.Common.Logging;
using SF.Common.Utils;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Payments.Model;
using XLog;

namespace BRITEVEX.Shared.Payments.Service
{
    public class PaymentVerifier<TPurchase> : IPaymentVerifier<TPurchase, PaymentExtra>
        where TPurchase : Purchase
    {
        private readonly IPaymentServiceApi _api;
        private readonly IBalance _balance;
        private readonly PaymentSettings _settings;
        private readonly IVerifyPurchaseObserver<TPurchase, PaymentExtra> _verifyPurchaseObserver;

        public PaymentVerifier(IPaymentServiceApi api, IBalance balance, PaymentSettings settings, IVerifyPurchaseObserver<TPurchase, PaymentExtra> verifyPurchaseObserver)
        {
            _api = api;
            _balance = balance;
            _settings = settings;
            _verifyPurchaseObserver = verifyPurchaseObserver;
        }

        private static readonly Logger Log = LogManager.Default.GetLogger("PaymentVerifier");

        public virtual async Task Verify(Payment<TPurchase, PaymentExtra> payment)
        {
            var validationValues = payment.GetValidationValues();
            // When an ID is known, it is also sent as "transactionTicket" among the validation
            // values.
            if (!string.IsNullOrEmpty(payment.Extra.TransactionId))
            {
                validationValues["transactionTicket"] = payment.Extra.TransactionId;
            }
            var apiResponse = await _api.UpdateTransaction(payment.Extra.TransactionId, validationValues, payment.IsRecovery, _settings.HttpTimeout).ConfigureAwait(false);
            TransactionStatusResponse response;
            try
            {
                response = apiResponse.GetResult().Data;
                payment.Extra.TransactionStatus = response.status;
                payment.Extra.TransactionStatusResponse = response;
                // In recovery the server's ticket replaces the local TransactionId, so the status
                // polling that follows asks about the server's transaction.
                if (payment.IsRecovery && !string.IsNullOrEmpty(response.transactionTicket))
                {
                    payment.Extra.TransactionId = response.transactionTicket;
                }
            }
            catch (AppException)
            {
                // When GetResult throws AppException, the response is treated as missing, and the
                // status text "(null)" marks the failed read.
                response = null;
                payment.Extra.TransactionStatusResponse = null;
                payment.Extra.TransactionStatus = "(null)";
            }
            // A missing response goes through the need-retry clock and then ends with the
            // update-completed callback. Polling is never entered.
            if (response == null)
            {
                payment.ErrorDescription = "response is (null)";
                HandleNeedRetry(payment);
                _verifyPurchaseObserver.OnUpdateTransactionCompleted(payment, apiResponse);
                return;
            }
            // In this branch Verify does not raise OnUpdateTransactionCompleted itself. Completion
            // is reported by OnGetTransactionStatusCompleted inside the polling loop.
            if (response.status == "IN_PROCESS")
            {
                _verifyPurchaseObserver.OnGetTransactionStatusInProcess(payment, apiResponse);
                await CheckTransactionForCompletion(payment).ConfigureAwait(false);
            }
            else
            {
                ProcessTransactionStatus(response, payment);
                _verifyPurchaseObserver.OnUpdateTransactionCompleted(payment, apiResponse);
            }
        }

        /// <summary>
        /// Polls up to InProcessRetryCount times. Trace with a count of 3 and IN_PROCESS every
        /// time: calls 0 and 1 notify in-process and wait InProcessRetryTimeout. Call 2 runs
        /// ProcessTransactionStatus, which maps IN_PROCESS to NeedRetry, and then reports
        /// completion. That makes three status requests and two waits. Any other status or a
        /// missing response ends the loop at once. With a count of zero or less, nothing runs and
        /// VerifyStatus is not changed here.
        /// </summary>
        private async Task CheckTransactionForCompletion(Payment<TPurchase, PaymentExtra> payment)
        {
            for (int retry = 0; retry < _settings.InProcessRetryCount; retry++)
            {
                var apiResponse = await _api.GetTransactionStatus(payment.Extra.TransactionId).ConfigureAwait(false);
                TransactionStatusResponse response;
                try
                {
                    response = apiResponse.GetResult().Data;
                    payment.Extra.TransactionStatus = response.status;
                    payment.Extra.TransactionStatusResponse = response;
                }
                catch (AppException)
                {
                    response = null;
                    payment.Extra.TransactionStatusResponse = null;
                    payment.Extra.TransactionStatus = "(null)";
                }
                if (response == null)
                {
                    payment.ErrorDescription = "response is (null)";
                    HandleNeedRetry(payment);
                    _verifyPurchaseObserver.OnGetTransactionStatusCompleted(payment, apiResponse);
                    break;
                }
                if (response.status == "IN_PROCESS")
                {
                    // Waiting happens only when another try remains, so no delay follows the last
                    // request.
                    if (retry < _settings.InProcessRetryCount - 1)
                    {
                        _verifyPurchaseObserver.OnGetTransactionStatusInProcess(payment, apiResponse);
                        await Task.Delay(_settings.InProcessRetryTimeout);
                        continue;
                    }
                    ProcessTransactionStatus(response, payment);
                    _verifyPurchaseObserver.OnGetTransactionStatusCompleted(payment, apiResponse);
                    break;
                }
                ProcessTransactionStatus(response, payment);
                _verifyPurchaseObserver.OnGetTransactionStatusCompleted(payment, apiResponse);
                break;
            }
        }

        /// <summary>
        /// OK and ALREADY_PROVIDED both count as success and both update the balance; the second
        /// also sets a warning. IN_PROCESS and INVALID_REQUEST set NeedRetry directly, without the
        /// timeout clock. The five listed rejection statuses are final. Any unknown status is
        /// logged, stored in ErrorDescription and handled as need-retry.
        /// </summary>
        private void ProcessTransactionStatus(TransactionStatusResponse response, IPayment<PaymentExtra> payment)
        {
            switch (response.status)
            {
                case "OK":
                    payment.VerifyStatus = VerifyStatus.OK;
                    ActualizeBalance(response);
                    break;
                case "ALREADY_PROVIDED":
                    payment.VerifyStatus = VerifyStatus.OK;
                    payment.Warning = PaymentWarning.ALREADY_PROVIDED;
                    ActualizeBalance(response);
                    break;
                case "IN_PROCESS":
                case "INVALID_REQUEST":
                    payment.VerifyStatus = VerifyStatus.NeedRetry;
                    break;
                case "NATIVE_TRANSACTION_DUPLICATED":
                case "TRANSACTION_REJECTED":
                case "RECEIPT_VALIDATION_FAILED":
                case "FULFILLED_EXTERNALLY":
                case "FORCE_CLOSE":
                    payment.VerifyStatus = VerifyStatus.Unrecoverable;
                    break;
                case "TRANSACTION_NOT_FOUND":
                    HandleTransactionNotFound(payment);
                    break;
                default:
                    Log.Error($"Unexpected status = '{response.status}' with message = '{response.message}'");
                    payment.ErrorDescription = $"status = {response.status}, message = \"{response.message}\"";
                    HandleNeedRetry(payment);
                    break;
            }
        }

        /// <summary>
        /// A TransactionNotFoundTimestamp of 0 means unset. The first not-found stamps the current
        /// UTC ticks and asks for a retry. Later results compare the time elapsed with
        /// PaymentUnrecoverableTimeout, using a strict greater-than. For example, with a 24 h
        /// timeout, a not-found 25 h after the stamp gives Unrecoverable, and one at 23 h gives
        /// NeedRetry. Nothing in this class clears the stamp.
        /// </summary>
        private void HandleTransactionNotFound(IPayment<PaymentExtra> payment)
        {
            Log.Info(LogCategory.Payment, "Transaction status is TRANSACTION_NOT_FOUND. Checking TransactionNotFoundTimestamp.");
            if (payment.Extra.TransactionNotFoundTimestamp == 0)
            {
                payment.Extra.TransactionNotFoundTimestamp = DateTime.UtcNow.Ticks;
                payment.VerifyStatus = VerifyStatus.NeedRetry;
                Log.Info(LogCategory.Payment, $"TransactionNotFoundTimestamp is not set, setting TransactionNotFoundTimestamp = {payment.Extra.TransactionNotFoundTimestamp}. Marking payment as NeedRetry.");
            }
            else
            {
                Log.Info(LogCategory.Payment, $"TransactionNotFoundTimestamp = {payment.Extra.TransactionNotFoundTimestamp}. Checking if PaymentUnrecoverableTimeout has expired.");
                if (TimeSpan.FromTicks(DateTime.UtcNow.Ticks - payment.Extra.TransactionNotFoundTimestamp) > _settings.PaymentUnrecoverableTimeout)
                {
                    payment.VerifyStatus = VerifyStatus.Unrecoverable;
                    Log.Info(LogCategory.Payment, "PaymentUnrecoverableTimeout has expired. Marking payment as Unrecoverable.");
                }
                else
                {
                    payment.VerifyStatus = VerifyStatus.NeedRetry;
                    Log.Info(LogCategory.Payment, "PaymentUnrecoverableTimeout has not yet expired. Marking payment as NeedRetry.");
                }
            }
        }

        /// <summary>
        /// Works like HandleTransactionNotFound but keeps its own clock,
        /// TransactionNeedRetryTimestamp, against PaymentNeedRetryTimeout. Each kind of failure
        /// therefore counts from its own first occurrence.
        /// </summary>
        private void HandleNeedRetry(IPayment<PaymentExtra> payment)
        {
            Log.Info(LogCategory.Payment | LogCategory.Network, "Transaction status is NEED_RETRY. Checking TransactionNeedRetryTimestamp.");
            if (payment.Extra.TransactionNeedRetryTimestamp == 0)
            {
                payment.Extra.TransactionNeedRetryTimestamp = DateTime.UtcNow.Ticks;
                payment.VerifyStatus = VerifyStatus.NeedRetry;
                Log.Info(LogCategory.Payment, $"TransactionNeedRetryTimestamp is not set, setting TransactionNeedRetryTimestamp = {payment.Extra.TransactionNeedRetryTimestamp}. Marking payment as NeedRetry.");
            }
            else
            {
                Log.Info(LogCategory.Payment, $"TransactionNeedRetryTimestamp = {payment.Extra.TransactionNeedRetryTimestamp}. Checking if PaymentNeedRetryTimeout has expired.");
                if (TimeSpan.FromTicks(DateTime.UtcNow.Ticks - payment.Extra.TransactionNeedRetryTimestamp) > _settings.PaymentNeedRetryTimeout)
                {
                    payment.VerifyStatus = VerifyStatus.Unrecoverable;
                    Log.Info(LogCategory.Payment, "PaymentNeedRetryTimeout has expired. Marking payment as Unrecoverable.");
                }
                else
                {
                    payment.VerifyStatus = VerifyStatus.NeedRetry;
                    Log.Info(LogCategory.Payment, "PaymentNeedRetryTimeout has not yet expired. Marking payment as NeedRetry.");
                }
            }
        }

        private void ActualizeBalance(TransactionStatusResponse response)
        {
            if (response.purchaseSpecificInfo != null && // окупился покупкой
                !(response.purchaseSpecificInfo.coinsAdded).IsInsignificant(0.01) && // коинов вообще-то добавлено
                !(response.purchaseSpecificInfo.currentBalance).IsInsignificant(0.01)) // они действительно зачислены
            {
                double newBalance = response.purchaseSpecificInfo.currentBalance;
                // For gold-coin pages the reported balance has the purchase added to it; for
                // example, currentBalance 100 and coinsAdded 50 give 150. Other page types set the
                // balance to 100 as reported. coinsAdded is also passed on as the amount added.
                if (response.paymentPageTypeId == (int)PaymentPageType.BUY_GOLD_COINS)
                {
                    newBalance += response.purchaseSpecificInfo.coinsAdded;
                }
                _balance.SetRealBalanceSilent(newBalance, response.purchaseSpecificInfo.coinsAdded);
            }
        }
    }
}
