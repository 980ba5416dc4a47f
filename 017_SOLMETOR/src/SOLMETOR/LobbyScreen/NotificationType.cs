namespace SOLMETOR.LobbyScreen
{
    /// <summary>
    /// The kind of a queued tooltip notification, so a kind can be cleared from the queue.
    /// </summary>
    public enum NotificationType
    {
        LevelUp,
        FiveOfKind,
        Sharing
    }
}
