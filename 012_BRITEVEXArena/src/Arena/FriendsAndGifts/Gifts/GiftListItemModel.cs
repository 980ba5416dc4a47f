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

        /// <summary>
        /// The row's coupon; a reward or bonus row without one gets it made from the row.
        /// </summary>
        public Coupon Coupon
        {
            get { return RawCoupon ?? (RawCoupon = CreateCoupon()); }
            set { RawCoupon = value; }
        }

        /// <summary>
        /// The type the coupon is collected as.
        /// </summary>
        public CouponType ProcessType => Coupon.GetCouponType();

        public double CollectAmount => CoinsAmount * Coupon.TotalMultiplier;

        public FriendGiftSendState SendStatus
        {
            get { return SendState; }
            set { SendState = value; }
        }

        /// <summary>
        /// The friend's coupon as the server listed it; null for a row without one.
        /// </summary>
        public GiftSource SourceObject => RawCoupon?.senderSnId == null ? null : new GiftSource(RawCoupon);

        public void FireProcess(GiftButtonRole role)
        {
            Process(role);
        }

        protected virtual Coupon CreateCoupon()
        {
            long id;
            long.TryParse(CouponId, out id);
            return new Coupon { couponId = id, giftTypeId = (int)CouponType.Coins, couponValue = CoinsAmount, senderSnId = SenderId };
        }
    }

    /// <summary>
    /// A friend's coupon: its sender and whether the server still holds it for collecting.
    /// </summary>
    public class GiftSource
    {
        private readonly Coupon _coupon;

        public GiftSource(Coupon coupon)
        {
            _coupon = coupon;
        }

        public string Friend => _coupon.senderSnId;

        public FriendGiftCollectState CollectState => _coupon.couponState == Coupon.CouponState.New ? FriendGiftCollectState.NotCollected : FriendGiftCollectState.Collected;
    }
}
