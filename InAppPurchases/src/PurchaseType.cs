namespace InAppPurchases
{
    public enum PurchaseType
    {
        NonConsumable,
        GooglePlay,
    }
}
