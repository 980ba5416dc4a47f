namespace InAppPurchases
{
    /// <summary>
    /// The payment flows name a success as Succeeded, Purchased, Successful, Completed or Verified.
    /// </summary>
    public enum PurchaseStatus
    {
        Failed,
        Canceled,
        Succeeded,
        Verified = Succeeded,
        Purchased = Succeeded,
        Successful = Succeeded,
        Completed = Succeeded,
    }
}
