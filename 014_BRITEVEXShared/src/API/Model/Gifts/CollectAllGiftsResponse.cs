using System.Collections.Generic;

namespace BRITEVEX.Shared.API.Model.Gifts
{
    public class CollectAllGiftsResponse
    {
        public CollectedCouponInfo[] collectedCoupons;
    }

    public class CollectedCouponInfo
    {
        public int giftRewardType;
        public int giftTypeId;
        public int groupId;
        public double quantity;
        /// <summary>
        /// This is nullable, so an absent multiplier reads as null rather than zero, which quantity
        /// cannot distinguish.
        /// </summary>
        public double? multiplier;
        public string token;
        public string senderSnId;
        public string senderFirstName;
        public string senderLastName;
        public bool isGiftBackAllowed;
        /// <summary>
        /// isGiftBackAllowed is a bool here, while the same flag on the raw Coupon is an int.
        /// </summary>
        public Coupon RawCoupon;
    }

    public class CouponUserStats
    {
        public bool collectAllAvailable;
        public object userSettings;
        public List<DailyGroupInfo> dailyStats;
    }

    public class DailyGroupInfo
    {
        public int groupId;
        public int sendLimit;
        public int collectLimit;
        public List<DailyCouponTypeInfo> types;
    }

    public class DailyCouponTypeInfo
    {
        public int typeId;
        public int collected;
        public int sent;
        public string[] receivers;
    }
}
