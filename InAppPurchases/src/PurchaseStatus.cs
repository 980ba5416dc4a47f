namespace InAppPurchases
{
    /// <summary>
    /// The payment flows name a success as Succeeded, Purchased, Successful or Completed.
    /// </summary>
    public enum PurchaseStatus
    {
        Failed,
        Canceled,
        Succeeded,
        Verified,
        Purchased = Succeeded,
        Successful = Succeeded,
        Completed = Succeeded,
    }
}
