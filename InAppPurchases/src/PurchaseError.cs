namespace InAppPurchases
{
    /// <summary>
    /// The error popups name the errors in capitals; NO_SERVER_RESPONSE is never reported by a store.
    /// </summary>
    public enum PurchaseError
    {
        None,
        PurchaseNotAllowed,
        ProductAlreadyOwned,
        PaymentInvalid,
        NO_SERVER_RESPONSE,
        NONE = None,
        PURCHASE_RESTRICTED = PurchaseNotAllowed,
        ALREADY_OWNED = ProductAlreadyOwned,
        PURCHASE_FAILED = PaymentInvalid,
    }
}
