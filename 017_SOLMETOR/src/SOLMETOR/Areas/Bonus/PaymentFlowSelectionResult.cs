namespace SOLMETOR.Areas.Bonus
{
    public enum PaymentFlowSelectionResult
    {
        None,
        Success,
        Decline,
        Error
    }
}
