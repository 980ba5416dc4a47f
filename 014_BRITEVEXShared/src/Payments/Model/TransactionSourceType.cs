namespace BRITEVEX.Shared.Payments.Model
{
	/// <summary>
	/// Where a purchase started. The values are fixed and sparse, so a new source needs an unused
	/// number, never the next free slot. The server's numbers of the sources from Offer to Game
	/// are not known here; 100 to 108 only keep them apart.
	/// </summary>
	public enum TransactionSourceType
	{
		Unknown = 0,
		InApp = 1,
		NotEnoughCoinsDialog = 2,
		DirectTab = 3,
		GiftCardRedeemDialog = 4,
		PersonalizedOffer = 5,
		DealSpot = 6,
		Raffle = 7,
		IngamePromotion = 8,
		BuyCoinsButton = 9,
		Powerups = 10,
		BonusCompletionDialog = 11,
		ReplayBonusDialog = 12,
		BuyMachineUnlockDialog = 14,
        QuickBuy = 15,
        NotEnoughMoneyDialog = 17,
        RespinMegaBonusDialog = 18,
        LobbyBackground = 23,
        PiggyBankDialog = 25,
        GoldenSpinMegaBonus = 27,
        Mca = 28,
        LobbyBanner = 29,
        BottomBanner = 30,
		BalanceArea = 31,
        MiniGameAfterPurchase = 32,
        CollectAll = 33,
        HourlyBonus = 34,
		MiniGameAfterPurchaseIntro = 35,
		/// <summary>
		/// Values jump from 35 to 75. Do not fill the gap without checking that the number is
		/// unused.
		/// </summary>
		SpinOfFortune = 75,
        SpinOfFortuneAreYouSure = 76,
        PiggyBankXMoreDialog = 79,
        ViaDeepLinking = 80,
        BuyYourNextTier = 81,
        DailySpecialOffer = 82,
        SettingsPopup = 85,
        PiggyBreakTooltip = 87,
        ThreePOOffer = 88,
        Offer = 100,
        Breakthrough = 101,
        EMPTY_PIGGY_BANK = 102,
        SpinCountTrigger = 103,
        EarthQuake = 104,
        Free = 105,
        Gift = 106,
        Stampede = 107,
        Game = 108,
        SpinOfFortuneMainBuy = SpinOfFortune,
        SpinOfFortuneBuyOnClose = SpinOfFortuneAreYouSure,
        BackToAppDeeplink = ViaDeepLinking,
        BuyYourNextBlitzStatus = BuyYourNextTier,
        BannerMessage = LobbyBanner,
        PiggyXMore = PiggyBankXMoreDialog,
        SETTINGS = SettingsPopup,
        LOBBY_STORE = BuyCoinsButton,
        SmallPopOutOfChips = NotEnoughMoneyDialog,
        SmallPopNotEnoughChips = NotEnoughCoinsDialog
    }
}
