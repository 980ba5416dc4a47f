namespace BRITEVEX.Shared.Payments.DeviceData
{
    public enum PlatformType
    {
        Default
    }
}
