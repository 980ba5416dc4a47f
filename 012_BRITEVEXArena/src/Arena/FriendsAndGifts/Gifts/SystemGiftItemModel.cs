using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Model.Gifts;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts
{
    /// <summary>
    /// A bonus the game itself gives.
    /// </summary>
    public class SystemGiftItemModel : GiftListItemModel
    {
        public long BonusId;
        public BonusType BonusType;
        public SystemGiftBonusInfo BonusInfo;

        protected override Coupon CreateCoupon()
        {
            return new Coupon { couponId = BonusId, giftTypeId = (int)BRITEVEX.Shared.API.Model.Gifts.CouponType.System, giftTypeValue = BonusType.ToString(), couponValue = CoinsAmount };
        }
    }
}
