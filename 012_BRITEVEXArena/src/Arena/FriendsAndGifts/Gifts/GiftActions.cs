using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Economy;
using BRITEVEX.Shared.Gifts.Facade;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts
{
    /// <summary>
    /// The friend gift calls a social network offers, carried out by the gift manager of the
    /// signed-in player that is attached to it.
    /// </summary>
    public static class SocialNetworkGifts
    {
        private static readonly ConditionalWeakTable<ISocialNetwork, GiftManager> Managers = new ConditionalWeakTable<ISocialNetwork, GiftManager>();

        public static void Attach(this ISocialNetwork socialNetwork, GiftManager giftManager)
        {
            Managers.AddOrUpdate(socialNetwork, giftManager);
        }

        public static async Task<bool> DeleteFriendGiftDelegate(this ISocialNetwork socialNetwork, string couponId)
        {
            await Manager(socialNetwork).Reject(couponId);
            return true;
        }

        /// <summary>
        /// Sends a coin gift back to the friend whose coupon it answers.
        /// </summary>
        public static Task<FriendGiftSendState> SendGiftDelegate(this ISocialNetwork socialNetwork, string friendId, string couponId)
        {
            var giftManager = Manager(socialNetwork);
            return GiftManagerActions.SendState(() => giftManager.GiftBack(CouponType.Coins, friendId));
        }

        /// <summary>
        /// An answer with an error code in place of the coupon when the server refused the collect.
        /// </summary>
        public static async Task<CollectedCouponInfo> CollectGiftDelegate(this ISocialNetwork socialNetwork, long couponId)
        {
            try
            {
                return await Manager(socialNetwork).CollectGift(couponId);
            }
            catch (ApiResponseException e)
            {
                return new CollectedCouponInfo { error = new CouponError { code = e.ErrorCode } };
            }
        }

        private static GiftManager Manager(ISocialNetwork socialNetwork)
        {
            GiftManager giftManager;
            if (!Managers.TryGetValue(socialNetwork, out giftManager))
            {
                throw new SocialNetworkException(SocialErrorType.IsNotLogged, "No player is signed in for gifts");
            }
            return giftManager;
        }
    }

    /// <summary>
    /// The multiplier a collected reward ended with.
    /// </summary>
    public class AdjustmentResult
    {
        public int LastRewardTotalMultiplier;
    }

    public static class GiftManagerActions
    {
        /// <summary>
        /// Sends a coin gift to the friend: SentNow when the server took it, LimitIsReached at the
        /// send limit, SendingFailed on another server error.
        /// </summary>
        public static Task<FriendGiftSendState> SendCoupon(this GiftManager giftManager, string friendId)
        {
            return SendState(() => giftManager.SendGift(CouponType.Coins, friendId));
        }

        internal static async Task<FriendGiftSendState> SendState(System.Func<Task> send)
        {
            try
            {
                await send();
                return FriendGiftSendState.SentNow;
            }
            catch (ApiResponseException e)
            {
                return ServerErrorRegistry.IsCouponSendLimitExceeded(e.ErrorCode) ? FriendGiftSendState.LimitIsReached : FriendGiftSendState.SendingFailed;
            }
        }

        /// <summary>
        /// The coupon's multiplier times the profile's; a rejected coupon rewards nothing.
        /// </summary>
        public static Task<AdjustmentResult> GetAdjustmentResult(this GiftManager giftManager, Profile profile, Coupon coupon, GiftButtonRole role)
        {
            var multiplier = role == GiftButtonRole.Reject ? 0 : coupon.TotalMultiplier * (profile?.CouponMultiplier ?? 1);
            return Task.FromResult(new AdjustmentResult { LastRewardTotalMultiplier = multiplier });
        }

        /// <summary>
        /// Collects the house gift and gives the profile's multiplier. The gift server takes the
        /// player from the session, and a house gift does not count toward the day's collected
        /// gifts, so the user id and the collect data only name whose day it is.
        /// </summary>
        public static async Task<AdjustmentResult> GetAdjustmentResult(this GiftManager giftManager, Profile profile, LucyGiftModel lucyGift, CollectData collectData, string userId)
        {
            var response = await giftManager.CollectLucyGift();
            lucyGift.IsCollected = true;
            lucyGift.AmountInCoins = response.amount;
            return new AdjustmentResult { LastRewardTotalMultiplier = profile?.CouponMultiplier ?? 1 };
        }
    }
}
