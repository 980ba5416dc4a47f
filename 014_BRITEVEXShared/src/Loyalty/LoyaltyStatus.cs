namespace BRITEVEX.Shared.Loyalty
{
    /// <summary>
    /// Tiers start at 1 and rise by one, so a higher value is a higher tier. A zero value matches
    /// no named tier.
    /// </summary>
    public enum LoyaltyStatus
    {
        Bronze = 1,
        Silver,
        Gold,
        Platinum,
        Diamond,
        RoyalDiamond,
        BlackDiamond
    }
}
