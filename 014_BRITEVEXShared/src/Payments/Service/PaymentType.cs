namespace BRITEVEX.Shared.Payments.Service
{
    /// <summary>
    /// PersonalOffer is 100, far from the rest, so it stays clear of the small sequential ids.
    /// Entries shared with PaymentPageType use the same numbers.
    /// </summary>
    public enum PaymentType
    {
        Coins = 1,
        ReplayBonusGame = 2,
        UnlockMachine = 3,
        GoldenSpin = 4,
        ReSpinMegaBonus = 5,
        BreakPiggyBank = 7,
        LuckySpin = 8,
        LevelBoom = 9,
        MegaBonanza = 10,
        LottoBonusPremium = 13,
        DailySpecialOffer = 20,
        BuyYourNextTier = 21,
        PersonalOffer = 100,
    }
}
