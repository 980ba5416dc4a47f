namespace InAppPurchases
{
    public enum PurchaseError
    {
        None,
        PurchaseNotAllowed,
        ProductAlreadyOwned,
        PaymentInvalid,
    }
}
