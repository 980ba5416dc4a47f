using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core;
using SF.Common.Logging;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Gifts;
using XLog;

namespace BRITEVEX.Shared.Gifts.Facade
{
    /// <summary>
    /// Front end over the gift server, the social network and the bonus server for sending,
    /// collecting and rejecting gifts; it also keeps per-instance records of friends already
    /// gifted, coupons collected and coupons waiting to be credited.
    /// </summary>
    public class GiftManager
    {
        #region Fields

        /// <summary>
        /// Friend ids that have been sent a gift through this instance; it is read by CanSendGiftTo
        /// and locked on itself, since sends can finish on other threads.
        /// </summary>
        private readonly HashSet<string> _recievers = new HashSet<string>();
        private readonly GameSession _gameSession;
        private readonly ISocialNetwork _socialNetwork;
        private readonly IGiftApi _giftApi;
        /// <summary>
        /// Ids of the coupons collected during this manager's lifetime.
        /// </summary>
        private readonly HashSet<long> _collected = new HashSet<long>();
        /// <summary>
        /// Coupons taken into the player's inbox and not yet credited by AddCashRewards.
        /// </summary>
        private readonly List<Coupon> _playerCoupons = new List<Coupon>();

        #endregion

        public GiftManager(GameSession gameSession, ISocialNetwork socialNetwork, IGiftApi giftApi)
        {
            _gameSession = gameSession;
            _socialNetwork = socialNetwork;
            _giftApi = giftApi;
        }

        /// <summary>
        /// Passes the token straight to the gift API and returns its answer unchanged; it neither
        /// marks the coupon as collected nor updates the session balance.
        /// </summary>
        public async Task<CollectedCouponInfo> CollectGift(string couponToken)
        {
            Log.Info(LogCategory.GiftManager, $"Collect gift from token {couponToken}");

            var collectedCouponInfo = await _giftApi.CollectGift(couponToken).ConfigureAwait(false);
            return collectedCouponInfo;
        }

        /// <summary>
        /// Collects the listed coupon with that id; null when the gift server no longer lists it.
        /// </summary>
        public async Task<CollectedCouponInfo> CollectGift(long couponId)
        {
            // The listing is fetched again on every call, so collecting by id costs an extra round
            // trip before the token-based collect.
            var listed = await _giftApi.GetGifts().ConfigureAwait(false);
            var coupon = listed.Data?.FirstOrDefault(c => c.couponId == couponId);
            return coupon == null ? null : await CollectGift(coupon.couponToken).ConfigureAwait(false);
        }

        public async Task<CollectedCouponInfo[]> CollectAllGifts()
        {
            Log.Info(LogCategory.GiftManager, "Collecting all gifts...");

            var res = await _giftApi.CollectAllGifts();
            // A null array is reported as a failed response and thrown as ApiResponseException; an
            // empty array is returned as is.
            if (res.collectedCoupons == null)
            {
                Log.Warn(LogCategory.GiftManager, "Unable to collect all gifts");
                throw new ApiResponseException("coupons are null");
            }

            return res.collectedCoupons;
        }

        /// <summary>
        /// True for any friend not yet sent a gift by this instance; a send that fails at the gift
        /// server never adds the friend.
        /// </summary>
        public bool CanSendGiftTo(string friendSnId)
        {
            lock (_recievers)
            {
                return !_recievers.Contains(friendSnId);
            }
        }

        public Task GiftBack(CouponType giftType, string reciever)
        {
            // The single receiver is wrapped in a one-element sequence so both overloads share
            // SendGiftInternal.
            return SendGiftInternal(giftType, GetGiftBackText(giftType), Enumerable.Repeat(reciever, 1));
        }

        public Task GiftBack(CouponType giftType, IEnumerable<string> recievers)
        {
            return SendGiftInternal(giftType, GetGiftBackText(giftType), recievers);
        }

        /// <summary>
        /// SendGift and GiftBack differ only in the notification text; the text is chosen while
        /// building the arguments, so an unsupported type throws before anything reaches the
        /// server.
        /// </summary>
        public Task SendGift(CouponType giftType, IEnumerable<string> recievers)
        {
            return SendGiftInternal(giftType, GetAppRequestText(giftType), recievers);
        }

        public Task SendGift(CouponType giftType, string reciever)
        {
            return SendGiftInternal(giftType, GetAppRequestText(giftType), Enumerable.Repeat(reciever, 1));
        }

        /// <summary>
        /// The server send comes first: if it throws, no receiver is recorded and no notification
        /// goes out, so CanSendGiftTo still allows a retry. The receiver sequence is walked once
        /// per step, three times in all.
        /// </summary>
        private async Task SendGiftInternal(CouponType giftType, string notificationText, IEnumerable<string> recievers)
        {
            await _giftApi.SendGift(giftType, _gameSession.SocialNetworkProfile, recievers).ConfigureAwait(false);

            lock (_recievers)
            {
                foreach (var reciever in recievers)
                {
                    _recievers.Add(reciever);
                }
            }
            // A failed social-network invite is swallowed, because the gift itself has already
            // been sent and recorded.
            try
            {
                await _socialNetwork.InviteFriendsAsync(new SocialMessage(notificationText), recievers).ConfigureAwait(false);
            }
            catch (AppException)
            {
            }
        }

        private string GetGiftBackText(CouponType giftType)
        {
            // Spins5 and Spins10 share one thank-you text; any other type throws
            // NotSupportedException.
            switch (giftType)
            {
                case CouponType.Coins:
                    return "Thank you for your gift, now it's my turn. Have fun using Enjoy these Vegas Downtown Slots Coins";
                case CouponType.Spins5:
                case CouponType.Spins10:
                    return "Thank you for your gift, now it's my turn. Have fun using Enjoy these Vegas Downtown Slots Free Spins";
                default:
                    throw new NotSupportedException();
            }
        }
        private string GetAppRequestText(CouponType giftType)
        {
            switch (giftType)
            {
                case CouponType.Coins:
                    return "FREE coins for you. Enjoy!";
                case CouponType.Spins5:
                    return "5 free spins for you, enjoy!";
                case CouponType.Spins10:
                    return "10 free spins for you, enjoy!";
                default:
                    throw new NotSupportedException();
            }
        }

        public async Task Reject(string couponId)
        {
            // The coupon id is forwarded as a string together with the player's social-network
            // profile.
            await _giftApi.RejectGift(_gameSession.SocialNetworkProfile, couponId).ConfigureAwait(false);
        }

        public bool IsAlreadyCollected(long couponId)
        {
            // Reflects only coupons marked through SetAsCollected or HandleGiftCollect in this
            // instance, not the server's state.
            lock (_collected)
            {
                return _collected.Contains(couponId);
            }
        }

        public void SetAsCollected(long couponId)
        {
            lock (_collected)
            {
                _collected.Add(couponId);
            }
        }

        /// <summary>
        /// Records a coupon the player has collected, under the type it was collected as.
        /// </summary>
        public void HandleGiftCollect(Coupon coupon, CouponType collectedAs)
        {
            Log.Info(LogCategory.GiftManager, $"Coupon {coupon.couponId} collected as {collectedAs}");
            // The state is changed on the passed coupon object itself, so any holder of that
            // object sees it as collected.
            coupon.couponState = Coupon.CouponState.Collected;
            SetAsCollected(coupon.Id);
        }

        /// <summary>
        /// Takes a system bonus or reward coupon into the player's inbox, unless the bonus server no
        /// longer offers that bonus.
        /// </summary>
        public async Task AddPlayerCoupons(BonusApi bonusApi, Coupon coupon)
        {
            // Only system coupons are checked against the bonus server, by comparing each offered
            // bonusId with the couponId; all other types are added without a check.
            if (coupon.GetCouponType() == CouponType.System)
            {
                var offered = await bonusApi.GetSystemGifts().ConfigureAwait(false);
                // An empty offer list also makes All true, so nothing is added when the server
                // offers no bonuses.
                if (offered.All(b => b.bonusId != coupon.couponId))
                {
                    return;
                }
            }
            AddPlayerCoupon(coupon);
        }

        /// <summary>
        /// Takes a coupon into the player's inbox, unless it is a friend's coupon that the gift
        /// server no longer lists.
        /// </summary>
        public async Task AddPlayerCoupons(IGiftApi giftApi, Coupon coupon)
        {
            // Coupons without a token skip the listing check and are added directly.
            if (coupon.couponToken != null)
            {
                var listed = await giftApi.GetGifts().ConfigureAwait(false);
                // Example: if the coupon's token is "t1" but the listing holds only "t2", or the
                // listing's Data is null, the coupon is dropped.
                if (listed.Data == null || listed.Data.All(c => c.couponToken != coupon.couponToken))
                {
                    return;
                }
            }
            AddPlayerCoupon(coupon);
        }

        private void AddPlayerCoupon(Coupon coupon)
        {
            lock (_playerCoupons)
            {
                // A coupon counts as a duplicate only when both couponId and giftTypeId match one
                // already held. For example, with id 7 of type A held, id 7 of type B is still
                // added, but a second id 7 of type A is not.
                if (_playerCoupons.All(c => c.couponId != coupon.couponId || c.giftTypeId != coupon.giftTypeId))
                {
                    _playerCoupons.Add(coupon);
                }
            }
        }

        /// <summary>
        /// Credits the coupons in the player's inbox: system bonuses through the bonus server, the
        /// reward for the update through the gift server. The session takes the balance each answer
        /// carries.
        /// </summary>
        public async Task AddCashRewards(BonusApi bonusApi, GameSession session, RenvatraAnalytics analytics)
        {
            Coupon[] coupons;
            // The inbox is copied and cleared under the lock, so coupons added while crediting
            // wait for the next call, and no network call runs inside the lock.
            lock (_playerCoupons)
            {
                coupons = _playerCoupons.ToArray();
                _playerCoupons.Clear();
            }

            foreach (var coupon in coupons)
            {
                if (coupon.GetCouponType() == CouponType.System)
                {
                    // giftTypeValue must be the exact name of a BonusType member; otherwise
                    // Enum.Parse throws ArgumentException.
                    var bonusType = (BonusType)Enum.Parse(typeof(BonusType), coupon.giftTypeValue);
                    session.Balance = (await bonusApi.CollectSystemGift(coupon.couponId, bonusType).ConfigureAwait(false)).balance;
                }
                else
                {
                    // Non-system coupons make one CollectRewardGift call each, and that call
                    // carries no coupon data.
                    session.Balance = (await _giftApi.CollectRewardGift().ConfigureAwait(false)).balance;
                }
                // Tracking happens after each successful credit, with the coupon type and
                // multiplier sent as strings.
                analytics.TrackGift(TrackEventsNames.Collect, coupon.GetCouponType().ToString(), coupon.TotalMultiplier.ToString(),
                    string.Empty, coupon.senderSnId, "AddCashRewards");
            }
        }

        public async Task<LucyGiftCollectResponse> CollectLucyGift()
        {
            var response = await _giftApi.CollectLucyGift();
            // Unlike AddCashRewards, this writes the balance to the session given to the
            // constructor.
            _gameSession.Balance = response.balance;
            return response;
        }

        /// <summary>
        /// A single logger is shared by all instances.
        /// </summary>
        static readonly Logger Log = LogManager.Default.GetLogger(nameof(GiftManager));

    }
}
