namespace InAppPurchases
{
    /// <summary>
    /// One attempt to buy a product: the store's purchase, the server's verification of it and the
    /// caller's extra data.
    /// </summary>
    public interface IPayment<TExtra> where TExtra : class, new()
    {
        string PaymentId { get; }
        string ProductName { get; }
        TExtra Extra { get; }
        Purchase Purchase { get; }
        PaymentError Error { get; }
        string ErrorDescription { get; set; }
        VerifyStatus VerifyStatus { get; set; }
        PaymentWarning Warning { get; set; }
        bool IsRecovery { get; }
    }
}
