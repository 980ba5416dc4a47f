namespace SOLMETOR.LobbyScreen
{
    /// <summary>
    /// The cooldown key of the piggy "x more" tooltip.
    /// </summary>
    public enum PiggyMoreCooldown
    {
        Default
    }
}
