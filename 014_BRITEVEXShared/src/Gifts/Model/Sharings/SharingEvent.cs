/*
 * Sharing events with fixed numbers that have gaps, from Giftless at -1 to TournamentLose at 31,
 * plus upper-case aliases.
 */
namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    public enum SharingEvent
    {
        Giftless = -1,
        LevelUp = 1,
        LEVEL = LevelUp,
        FiveInRow = 2,
        FIVE_OF_A_KIND = FiveInRow,
        BonusGame = 4,
        BONUS = BonusGame,
        MegaBonus = 5,
        BONUS_MULTI = MegaBonus,
        MiniBonusGame = 6,
        /// <summary>
        /// BONANZA and JACKPOT refer to members declared below them. C# allows this, so BONANZA is
        /// 13 and JACKPOT is 14.
        /// </summary>
        BONANZA = MegaWin,
        MegaWin = 13,
        JACKPOT = LocalJackpot,
        LocalJackpot = 14,
        SixInRow = 17,
        SevenInRow = 18,
        EightInRow = 19,
        NineInRow = 20,
        TenInRow = 21,
        RespinMegaBonus = 22,
        LottoBonus = 23,
        MachineUnlocked = 24,
        UNLOCKED = MachineUnlocked,
        LuckySpin = 26,
        TournamentWin = 30,
        TournamentLose = 31,
		/// <summary>
		/// EnterCasino is 25 even though it is declared after 30 and 31, because the explicit
		/// numbers, not the order, fix each value.
		/// </summary>
		EnterCasino = 25,
		WINNER = TournamentWin,
		TOURNAMENT = TournamentLose,
		ENTER_CASINO = EnterCasino,
    }
}
