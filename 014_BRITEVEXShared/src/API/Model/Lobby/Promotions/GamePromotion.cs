namespace BRITEVEX.Shared.API.Model.Lobby.Promotions
{
    /// <summary>
    /// Numeric ids that must stay fixed; gaps such as 17, 25 and 27 to 29 are unused here, so a new
    /// value must not take them without matching the server. The server's ids of the members from
    /// Kick on are not known here; 31 to 35 only keep them apart.
    /// </summary>
    public enum GamePromotion
    {
        None = 0,
        MultiplyXp = 1,
        LevelBlast = 2,
        DoubleBoom = 3,
        TwoWhiteWedges = 4,
        DoubleFreeCoinsGift = 5,
        MultiplyLucyGift = 6,
        JumboFreeSpins = 7,
        TurboSpecialBonus = 8,
        WallFeed = 9,
        MultiplySr = 10,
        LevelBump = 11,
        DoubleWhiteWedges = 12,
        PiggySeed = 13,
        StatusBoost = 14,
        HigherMaxBet = 15,
        Tournamania = 16,
        PtuGames = 18,
        MultiplySp = 19,
        JumboFreeCoins = 20,
        JumboFreeGifts = 21,
        ShareFromUi = 22,
        PiggyMoreCoins = 23,
        MultiplySpecialBonus = 24,
        CollectAll = 26,
        HeroWidget = 30,
        Kick = 31,
        FreeSpinsOnLowBalance = 32,
        MaxBetsOnLowBalance = 33,
        DailyMasterRushX2 = 34,
        MaxBetMultiplyExpBonus = 35,
        xp = MultiplyXp,
        smallMachines = LevelBlast,
        maxBetKick = Kick,
        HigherBet = HigherMaxBet,
        MaxBetPromo = MultiplySr,
        TurboSpins = TurboSpecialBonus,
        PiggyMoreCoinsPromo = PiggyMoreCoins,
        MorePiggyCoins = PiggyMoreCoins,
        PiggyAllIn = PiggyMoreCoins,
        PiggySeedPromo = PiggySeed,
        MorePiggySeedCoins = PiggySeed,
        PiggyInSeed = PiggySeed,
    }
}
