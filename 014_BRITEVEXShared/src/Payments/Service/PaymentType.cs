namespace BRITEVEX.Shared.Payments.Service
{
    /// <summary>
    /// PersonalOffer is 100, far from the rest, so it stays clear of the small sequential ids.
    /// Entries shared with PaymentPageType use the same numbers. The server's numbers of Store,
    /// IabAmazon and InApp are not known here; 101 to 103 only keep them apart.
    /// </summary>
    public enum PaymentType
    {
        Coins = 1,
        ReplayBonusGame = 2,
        UnlockMachine = 3,
        GoldenSpin = 4,
        SpinOfFortune = GoldenSpin,
        ReSpinMegaBonus = 5,
        BreakPiggyBank = 7,
        WalletPiggyBank = BreakPiggyBank,
        LuckySpin = 8,
        LevelBoom = 9,
        MegaBonanza = 10,
        LottoBonusPremium = 13,
        DailySpecialOffer = 20,
        BuyYourNextTier = 21,
        PersonalOffer = 100,
        Store = 101,
        IabAmazon = 102,
        InApp = 103,
    }
}
