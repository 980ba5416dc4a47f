namespace SOLMETOR.LobbyScreen.Gifts
{
    /// <summary>
    /// Bits of GamerSettings.HasSeenTutorial. The gift tutorial is the bit that LobbyController
    /// reads as DailyGiftCollected before it shows the gift arrow.
    /// </summary>
    public static class Tutorial
    {
        public const int SendGift = 1;
    }

    /// <summary>
    /// The gifts widget's tutorial arrow, kept in the same bit as Tutorial.SendGift.
    /// </summary>
    public static class StorageManTutorials
    {
        public const int PromoBouquetIcon = Tutorial.SendGift;
    }
}
