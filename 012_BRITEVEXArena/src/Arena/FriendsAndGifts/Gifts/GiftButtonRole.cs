using System;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts
{
    /// <summary>
    /// Flags enum: values are bits, so combine with | and test with HasFlag.
    /// </summary>
    [Flags]
    public enum GiftButtonRole
    {
        Collect = 1,

        GiftBack = 2,

        Reject = 4,

        /// <summary>
        /// Equals 3, both Collect and GiftBack bits set.
        /// </summary>
        CollectAndGiftBack = Collect | GiftBack,

        Update = 8,

        Gift = GiftBack,

        GiftAndCollect = CollectAndGiftBack,

        Answer = 16,

        Send = 32,

        GetGift = 64,

        ShowCollectPopup = 128,
    }
}
