namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    /// <summary>
    /// Values are server ids and are not in order, for example EnterCasino is 25. Giftless is -1.
    /// </summary>
    public enum SharingEvent
    {
        Giftless = -1,
        LevelUp = 1,
        FiveInRow = 2,
        BonusGame = 4,
        MegaBonus = 5,
        MiniBonusGame = 6,
        MegaWin = 13,
        LocalJackpot = 14,
        SixInRow = 17,
        SevenInRow = 18,
        EightInRow = 19,
        NineInRow = 20,
        TenInRow = 21,
        RespinMegaBonus = 22,
        LottoBonus = 23,
        MachineUnlocked = 24,
        LuckySpin = 26,
        TournamentWin = 30,
        TournamentLose = 31,
		EnterCasino = 25,
    }
}
