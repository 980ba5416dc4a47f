/*
 * String status codes, written in upper case with underscores. Comparing with == or string.Equals
 * is ordinal and case-sensitive, so a code that differs in case or spacing will not match. Each
 * value is a const, so the compiler copies it into callers.
 */
namespace BRITEVEX.Shared.Payments.Service
{
    public static class TransactionStatus
    {
        public const string InProcess = "IN_PROCESS";
        public const string Ok = "OK";
        public const string AlreadyProvided = "ALREADY_PROVIDED";
        public const string InvalidRequest = "INVALID_REQUEST";
        public const string TransactionRejected = "TRANSACTION_REJECTED";
        public const string MonetizationFeatureAlreadyPurchased = "MONETIZATION_FEATURE_ALREADY_PURCHASED";
        public const string MonetizationFeatureUnavailable = "MONETIZATION_FEATURE_UNAVAILABLE";
        public const string NativeTransactionDuplicated = "NATIVE_TRANSACTION_DUPLICATED";
        public const string ForceClose = "FORCE_CLOSE";
		public const string ReceiptValidationFailed = "RECEIPT_VALIDATION_FAILED";
        public const string TransactionNotFound = "TRANSACTION_NOT_FOUND";
        public const string FulfilledExternally = "FULFILLED_EXTERNALLY";
    }
}
