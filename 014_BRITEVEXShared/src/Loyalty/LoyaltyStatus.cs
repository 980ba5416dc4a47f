namespace BRITEVEX.Shared.Loyalty
{
    /// <summary>
    /// Tiers start at 1 and rise by one, so a higher value is a higher tier. A zero value matches
    /// no named tier. The server's numbers of Free, Initial, STANDART, Vip and BronzeSilver are not
    /// known here; 8 to 12 only keep them apart and say nothing of their rank.
    /// </summary>
    public enum LoyaltyStatus
    {
        Bronze = 1,
        BRONZE = Bronze,
        Silver,
        SILVER = Silver,
        Gold,
        GOLD = Gold,
        Platinum,
        PLATINUM = Platinum,
        Platnum = Platinum,
        Diamond,
        DIAMOND = Diamond,
        DiamondCard = Diamond,
        RoyalDiamond,
        ROYAL_DIAMOND = RoyalDiamond,
        BlackDiamond,
        MAX = BlackDiamond,
        Free = 8,
        Initial = 9,
        STANDART = 10,
        Vip = 11,
        BronzeSilver = 12
    }
}
