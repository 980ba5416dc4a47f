namespace BRITEVEX.Shared.Payments.DeviceData
{
    public enum DeviceId
    {
        Default
    }
}
