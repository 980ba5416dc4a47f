namespace SF.Common.UI
{
    /// <summary>
    /// Popup content with a share choice the player can tick.
    /// </summary>
    public interface IShareablePopup
    {
        bool IsSharingSelected { get; }
    }
}
