using Evtero;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts
{
    /// <summary>
    /// A gift a friend sent.
    /// </summary>
    public class FriendGiftItemModel : GiftListItemModel
    {
        public string CouponSerialNo;
        public string PhotoUrl;

        public string GetAvatarUri(Size size)
        {
            return PhotoUrl;
        }
    }
}
