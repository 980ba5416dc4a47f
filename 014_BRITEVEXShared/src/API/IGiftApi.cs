/*
 * Asynchronous gift and coupon calls: list today's receivers and the user's gifts, send gifts and
 * sharing coupons, collect one coupon, all gifts or a friend's new coupons, gain coins, collect
 * special gifts, and reject a gift.
 */
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Gifts.Model.Sharings;

namespace BRITEVEX.Shared.API
{
    public interface IGiftApi
    {
        Task<System.Collections.Generic.IReadOnlyList<string>> GetTodayReceivers();
        Task<CouponData<System.Collections.Generic.IReadOnlyList<Coupon>>> GetGifts();
        /// <summary>
        /// recieversId is an IEnumerable of receiver id strings; its spelling is part of the
        /// signature, so callers that use named arguments depend on it.
        /// </summary>
        Task<CouponLight> SendGift(CouponType giftType, SF.Common.SocialNetwork.SocialNetworkUserInfo userProfile, System.Collections.Generic.IEnumerable<string> recieversId);
        Task<CollectedCouponInfo> CollectGift(string couponToken);
        /// <summary>
        /// collectType, a CollectCouponType, chooses how the given coupon is collected.
        /// </summary>
        Task<CollectCouponResponse> CollectCoupon(Coupon coupon, CollectCouponType collectType);
        /// <summary>
        /// Collects every new coupon the friend sent; null when there was none.
        /// </summary>
        Task<CollectedCouponInfo> CollectCouponsAsync(string senderSnId);
        Task<CollectAllGiftsResponse> CollectAllGifts();
        /// <summary>
        /// Takes a coupon token like CollectGift does, but returns a GainResponse rather than
        /// CollectedCouponInfo.
        /// </summary>
        Task<GainResponse> GainGift(string couponToken);
        
        Task<GainAllCoinsResponse> GainAllCoins();

        Task<CreateShareGiftResponse> CreateSharingVsGift(SharingEvent sharingId);
        Task<CouponLight> CreateSharingCoupon(CouponType giftType, SF.Common.SocialNetwork.SocialNetworkUserInfo userProfile);
        Task<LucyGiftCollectResponse> CollectLucyGift();

        Task<RewardGiftCollectResponse> CollectRewardGift();

        /// <summary>
        /// Rejects the coupon with the given id on behalf of the given social network profile.
        /// </summary>
        Task<RejectGiftResponse> RejectGift(SF.Common.SocialNetwork.SocialNetworkUserInfo socialNetworkProfile, string couponId);
    }
}
