/*
 * Payment page kinds with explicit numbers that skip 6 and 9 to 19. The names after
 * BuyYourNextTier are aliases, and five of them, from BUY_GOLD_COINS to poker_4_4, equal Coins
 * (1).
 */
namespace BRITEVEX.Shared.Payments.Model
{
	public enum PaymentPageType
	{
		Unknown = 0,
		Coins = 1,
		ReplayBonusGame = 2,
		UnlockMachine = 3,
		GoldenSpin = 4,
		ReSpinMegaBonus = 5,
		BreakPiggyBank = 7,
		LuckySpin = 8,
		DailySpecialOffer = 20,
	    BuyYourNextTier = 21,
	    BUY_GOLD_COINS = Coins,
	    MainPage = Coins,
	    Lobby = Coins,
	    VIP = Coins,
	    poker_4_4 = Coins,
	    SpinOfFortune = GoldenSpin,
	    PiggyBank = BreakPiggyBank,
	    Loyalty = BuyYourNextTier,
	}

}
