/*
 * Button roles for gifts as bit flags, combinable with bitwise OR; no member has the value zero.
 */
using System;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts
{
    [Flags]
    public enum GiftButtonRole
    {
        Collect = 1,

        GiftBack = 2,

        Reject = 4,

        /// <summary>
        /// Collect (1) OR GiftBack (2) gives 3; GiftAndCollect aliases this same value.
        /// </summary>
        CollectAndGiftBack = Collect | GiftBack,

        Update = 8,
        Primary = 16,

        Gift = GiftBack,

        GiftAndCollect = CollectAndGiftBack,

        Answer = 32,

        Send = 64,

        GetGift = 128,

        ShowCollectPopup = 256,
    }
}
