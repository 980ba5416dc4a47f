/*
 * Outcomes of a payment flow: six distinct values, 0 to 5, each with aliases. Completed is 0, so a
 * default or unset value reads as success.
 */
namespace BRITEVEX.Shared.Payments.Service
{
    public enum PaymentFlowStatus
    {
        Completed = 0,
        Success = Completed,
        PaymentFlowSuccessedAndVerified = Completed,
        /// <summary>
        /// An implicit value is one more than the member just above, even when that member is an
        /// alias. Canceled follows an alias of 0, so it is 1.
        /// </summary>
        Canceled,
        Cancelled = Canceled,
        Failed,
        PaymentInvalid = Failed,
        PurchaseNotFoundOnVerify = Failed,
        RestrictedByServer,
        Cheated = RestrictedByServer,
        Unverified = RestrictedByServer,
        StatusDeclined = RestrictedByServer,
        PaymentOutOfDate = RestrictedByServer,
        RestrictedByClient,
        Restricted = RestrictedByClient,
        RestrictedByPaymentSystem = RestrictedByClient,
        UserIdNotAuthorized = RestrictedByClient,
        CreateTransactionFailed,
        Declined = CreateTransactionFailed,
        Duplicate = CreateTransactionFailed,
        TransactionProcessStartFailed = CreateTransactionFailed,
    }
}
