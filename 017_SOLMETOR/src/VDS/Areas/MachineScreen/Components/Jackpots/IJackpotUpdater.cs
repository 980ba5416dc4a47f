namespace VDS.Areas.MachineScreen.Components.Jackpots
{
    /// <summary>
    /// Shows the text of a jackpot prize wherever that prize is drawn.
    /// </summary>
    public interface IJackpotUpdater
    {
        void UpdateJackpotValue(JackpotPrizeObject jackpot, string jackpotValue);
    }
}
