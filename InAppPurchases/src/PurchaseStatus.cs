namespace InAppPurchases
{
    public enum PurchaseStatus
    {
        Failed,
        Canceled,
        Succeeded,
        Verified,
    }
}
