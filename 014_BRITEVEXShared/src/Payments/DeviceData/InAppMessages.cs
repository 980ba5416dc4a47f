namespace BRITEVEX.Shared.Payments.DeviceData
{
    public enum InAppMessages
    {
        Default
    }
}
