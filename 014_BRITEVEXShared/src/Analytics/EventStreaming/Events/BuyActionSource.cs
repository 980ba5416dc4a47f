/*
 * Sources of a buy action, with fixed numbers from Unknown at -1 to CollectAll at 19; OutOfChips
 * and OutOfCoinsPopup both equal OutOfMoney.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public enum BuyActionSource
    {
        Unknown = -1,
        /// <summary>
        /// Client is 0, the default value, so an unset field reads as Client rather than Unknown.
        /// </summary>
        Client = 0,
        OutOfMoney = 1,
        OutOfChips = OutOfMoney,
        OutOfCoinsPopup = OutOfMoney,
        ReplayBonus = 2,
        UnlockMachine = 3,
        GoldSpin = 4,
        ReMegaSpin = 5,
        DoubleXp = 6,
        PoDialog = 7,
        InApp = 8,
        Monetization = 9,
        BalanceLayout = 10,
        QuickBuy = 11,
        ClassicArena = 12,
        PiggyBank = 13,
        LuckySpin = 14,
        TimeIsUp = 15,
        MobileBanner = 16,
        BuyCoinsPaymentPage = 17,
        ExtraPaymentPage = 18,
        CollectAll = 19,
    }
}
