/*
 * Shapes the reply to collecting all gifts at once, and the per-day coupon statistics. Each
 * CollectedCouponInfo holds the parsed gift members, the RawCoupon and a CouponError when that
 * collect failed. CouponUserStats groups DailyCouponTypeInfo counts under the send and collect
 * limits of each DailyGroupInfo.
 */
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
        public double? multiplier;
        public string token;
        public string senderSnId;
        public string senderFirstName;
        public string senderLastName;
        public bool isGiftBackAllowed;
        public Coupon RawCoupon;
        /// <summary>
        /// Set when the collect was answered with an error instead of the coupon.
        /// </summary>
        public CouponError error;
    }

    public class CouponError
    {
        public long code;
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
        /// <summary>
        /// These shared instances take typeId from CouponKind, so first reading one runs
        /// CouponKind's static setup; each sets only the id, leaving collected and sent at 0 and
        /// receivers null.
        /// </summary>
        public static readonly DailyCouponTypeInfo SlotCointType = new DailyCouponTypeInfo { typeId = CouponKind.FreeCoins.Id };
        public static readonly DailyCouponTypeInfo FreeSpins = new DailyCouponTypeInfo { typeId = CouponKind.FreeSpins5.Id };
        public static readonly DailyCouponTypeInfo ChargePack = new DailyCouponTypeInfo { typeId = CouponKind.UserBonus.Id };

        public int typeId;
        public int collected;
        public int sent;
        public string[] receivers;

        /// <summary>
        /// Casts typeId to CouponType without a check; an id with no matching member still yields a
        /// CouponType value.
        /// </summary>
        public CouponType id => (CouponType)typeId;
    }
}
