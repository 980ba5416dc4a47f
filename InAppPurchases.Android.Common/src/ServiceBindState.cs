namespace InAppPurchases.Android.Common
{
    public enum ServiceBindState
    {
        Disconnected,
        Connecting,
        Connected,
    }
}
