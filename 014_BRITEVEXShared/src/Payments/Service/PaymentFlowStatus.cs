namespace BRITEVEX.Shared.Payments.Service
{
    /// <summary>
    /// Completed is 0, so an unset status reads as completed. Check the value explicitly instead of
    /// relying on the default.
    /// </summary>
    public enum PaymentFlowStatus
    {
        Completed = 0,
        Canceled,
        Failed,
        RestrictedByServer,
        RestrictedByClient,
        CreateTransactionFailed,
    }
}
