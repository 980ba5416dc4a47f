namespace SOLMETOR.LobbyScreen
{
    /// <summary>
    /// The side the lobby scrolls towards.
    /// </summary>
    public enum Side
    {
        Left,
        Right
    }
}
