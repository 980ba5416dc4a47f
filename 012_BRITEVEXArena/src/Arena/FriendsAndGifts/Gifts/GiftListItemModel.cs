using System;
using BRITEVEX.Shared.API.Model.Gifts;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts
{
    /// <summary>
    /// One row of the gifts list; Process is raised when the player presses one of its buttons.
    /// </summary>
    public class GiftListItemModel : GiftBgView
    {
        public event Action<GiftButtonRole> Process = r => { };

        public string SenderId;
        public string SenderName;
        public string UserID;
        public string CouponId;
        public CouponType CouponType;
        public FriendGiftCollectState CollectedState;
        public FriendGiftSendState SendState;
        public double CoinsAmount;
        public Coupon RawCoupon;

        public void FireProcess(GiftButtonRole role)
        {
            Process(role);
        }
    }
}
