namespace Communicator.Core
{
    public enum LoginMode
    {
        None,
        Standalone,
        Facebook,
        VK,
        Offline
    }
}
