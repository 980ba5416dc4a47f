namespace BRITEVEX.Shared.API
{
    /// <summary>
    /// Selects which server API variant to use.
    /// </summary>
    public enum ApiType
    {
        Ore,
        Nre,
        /// <summary>
        /// The API whose bets come as features (Nre).
        /// </summary>
        Cloud = Nre,
        Origin = Ore,
        Power = Nre,
    }
}
