namespace VDS.Core.Cooldown
{
    /// <summary>
    /// The moments whose popups are throttled by a cooldown.
    /// </summary>
    public enum TriggerType
    {
        BackToLobby,
        NotEnoughFunds
    }
}
