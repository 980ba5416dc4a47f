namespace InAppPurchases
{
    public enum PaymentError
    {
        None,
        PurchaseFailed
    }

    /// <summary>
    /// The server's answer on a store purchase. VerifyLost: the verification could not be made.
    /// </summary>
    public enum VerifyStatus
    {
        None,
        Verified,
        NeedRetry,
        Unrecoverable,
        Failed,
        VerifyLost
    }

    public enum PaymentWarning
    {
        None,
        ALREADY_PROVIDED
    }
}
