namespace BRITEVEX.Shared.Payments.DeviceData
{
    public enum PurchaseType
    {
        FireApi
    }
}
