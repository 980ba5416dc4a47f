using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core;
using SF.Common.Logging;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Gifts;
using XLog;

namespace BRITEVEX.Shared.Gifts.Facade
{
    public class GiftManager
    {
        #region Fields

        /// <summary>
        /// These are the social network ids gifted during this manager's lifetime. Ids are only
        /// ever added, never removed. All access goes through a lock, because sends may finish on
        /// pool threads after ConfigureAwait(false).
        /// </summary>
        private readonly HashSet<string> _recievers = new HashSet<string>();
        private readonly GameSession _gameSession;
        private readonly ISocialNetwork _socialNetwork;
        private readonly IGiftApi _giftApi;

        #endregion

        public GiftManager(GameSession gameSession, ISocialNetwork socialNetwork, IGiftApi giftApi)
        {
            _gameSession = gameSession;
            _socialNetwork = socialNetwork;
            _giftApi = giftApi;
        }

        public async Task<CollectedCouponInfo> CollectGift(string couponToken)
        {
            Log.Info(LogCategory.GiftManager, $"Collect gift from token {couponToken}");

            var collectedCouponInfo = await _giftApi.CollectGift(couponToken).ConfigureAwait(false);
            return collectedCouponInfo;
        }

        public async Task<CollectedCouponInfo[]> CollectAllGifts()
        {
            Log.Info(LogCategory.GiftManager, "Collecting all gifts...");

            // Unlike the other calls, this await does not use ConfigureAwait(false), so the
            // continuation resumes on the caller's context.
            var res = await _giftApi.CollectAllGifts();
            // A null coupon array is treated as a failed response and raised as an exception
            // rather than returned as empty.
            if (res.collectedCoupons == null)
            {
                Log.Warn(LogCategory.GiftManager, "Unable to collect all gifts");
                throw new ApiResponseException("coupons are null");
            }

            return res.collectedCoupons;
        }

        /// <summary>
        /// This returns true for a friend not yet gifted through this instance. Ids are compared by
        /// exact, case-sensitive string equality.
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
            return SendGiftInternal(giftType, GetGiftBackText(giftType), Enumerable.Repeat(reciever, 1));
        }

        public Task GiftBack(CouponType giftType, IEnumerable<string> recievers)
        {
            return SendGiftInternal(giftType, GetGiftBackText(giftType), recievers);
        }

        public Task SendGift(CouponType giftType, IEnumerable<string> recievers)
        {
            return SendGiftInternal(giftType, GetAppRequestText(giftType), recievers);
        }

        public Task SendGift(CouponType giftType, string reciever)
        {
            return SendGiftInternal(giftType, GetAppRequestText(giftType), Enumerable.Repeat(reciever, 1));
        }

        private async Task SendGiftInternal(CouponType giftType, string notificationText, IEnumerable<string> recievers)
        {
            await _giftApi.SendGift(giftType, _gameSession.SocialNetworkProfile, recievers).ConfigureAwait(false);

            // Receivers are recorded only after the server accepts the send; if SendGift throws,
            // nobody is marked and CanSendGiftTo still allows a retry.
            lock (_recievers)
            {
                // The receivers sequence is enumerated again here and once more for the
                // notification, so a lazy or one-shot sequence may yield different items each
                // time.
                foreach (var reciever in recievers)
                {
                    _recievers.Add(reciever);
                }
            }
            // A failed social network notification is swallowed, because the gift has already been
            // sent and recorded. Only AppException is caught, and any other exception still
            // propagates to the caller.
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
            switch (giftType)
            {
                case CouponType.Coins:
                    return "Thank you for your gift, now it's my turn. Have fun using Enjoy these Vegas Downtown Slots Coins";
                case CouponType.Spins5:
                case CouponType.Spins10:
                    return "Thank you for your gift, now it's my turn. Have fun using Enjoy these Vegas Downtown Slots Free Spins";
                // Any coupon type other than Coins, Spins5 or Spins10 throws before anything is
                // sent.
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
            await _giftApi.RejectGift(_gameSession.SocialNetworkProfile, couponId).ConfigureAwait(false);
        }

        static readonly Logger Log = LogManager.Default.GetLogger(nameof(GiftManager));

    }
}
