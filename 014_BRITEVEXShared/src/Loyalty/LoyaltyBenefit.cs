namespace BRITEVEX.Shared.Loyalty
{
    /// <summary>
    /// Numbering has a gap: 11 to 14 are unused. TRSMegaBonusMultiplier takes 16 because it follows
    /// 15 implicitly. The server's numbers of Luck, SocialBoostSpin and VipBonusPercentage are not
    /// known here; 17 to 19 only keep them apart.
    /// </summary>
    public enum LoyaltyBenefit
    {
        FreeSpinsBet = 1,
        LucyDailyGift = 2,
        VipDailyPercentage = LucyDailyGift,
        FreeCoinGift = 3,
        GiftsMultipler = FreeCoinGift,
        FanPageGifts = 4,
        GiftsShares = 5,
        CoinPackages = 6,
        SrPoints = 7,
        InviteFriends = 8,
        PlayingFriends = 9,
        VipLoungeGames = 10,
        WelcomeBonusMultiplier = 15,
        WelcomeGift = WelcomeBonusMultiplier,
        TRSMegaBonusMultiplier,
        VipBonanzaPercentage = TRSMegaBonusMultiplier,
        Luck = 17,
        SocialBoostSpin = 18,
        VipBonusPercentage = 19,
    }
}
