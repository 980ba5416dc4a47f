namespace SOLMETOR.LobbyScreen
{
    /// <summary>
    /// The two TRS tooltips, each with a cooldown of its own.
    /// </summary>
    public enum TrsTooltip
    {
        Default,
        Popup
    }
}
