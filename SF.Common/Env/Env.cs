namespace SF.Common.Env
{
    public interface IApplicationMarketplace
    {
        void OpenUpdatePage();

        void OpenRatePage();
    }

    public interface IBrowser
    {
        void BrowseUri(string uri);
    }

    /// <summary>
    /// Sends text through the device's messaging apps.
    /// </summary>
    public interface ITextCommunicator
    {
    }

    public enum PlatformType
    {
        Default,
        Ios,
        iOS = Ios,
        ios = Ios,
    }

    public enum DeviceType
    {
    }
}
