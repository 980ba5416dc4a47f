namespace InAppPurchases
{
    public enum PaymentError
    {
        None,
        PurchaseFailed
    }

    /// <summary>
    /// The server's answer on a store purchase. VerifyLost: the verification could not be made.
    /// The payment flows name a verified purchase as Verified, OK, Success, Successful or Passed.
    /// </summary>
    public enum VerifyStatus
    {
        None,
        Verified,
        NeedRetry,
        Unrecoverable,
        Failed,
        VerifyLost,
        OK = Verified,
        Success = Verified,
        Successful = Verified,
        Passed = Verified,
        RETRYING = NeedRetry,
        REJECTED = Unrecoverable
    }

    public enum PaymentWarning
    {
        None,
        ALREADY_PROVIDED
    }
}
