namespace SOLMETOR.LobbyScreen
{
    /// <summary>
    /// The device's full screen mode, switched from the lobby menu.
    /// </summary>
    public interface IFullScreen
    {
        bool IsFullScreenEnabled { get; }
        bool IsFullScreenMode { get; }
        void EnterFullSreenMode();
        void ExitFullScreenMode();
    }
}
