/*
 * Loads what the gifts popup shows and picks between a normal view and a no-permission view.
 * LoadAsync runs LoadGiftsUnsafe under chained execution strategies, each supplying its own
 * fallback result. LoadGiftsUnsafe starts the coupon, today's-receivers and friends requests
 * together and merges system gifts with friends' coupons into list item models. It sets _sendLimit
 * and _todayReceivers before the coupon projection is enumerated, because GetSendState reads both
 * fields for each coupon. The no-permission path shows only system gifts, capped by
 * GetGiftCountFromTrs.
 */
using Core.Utils;
using SF.Common.SocialNetwork;
using SF.Common.Utils;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Gifts.Facade;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UI.Common;
using BRITEVEX.Shared.API;

namespace SOLMETOR.LobbyScreen.Gifts
{
    public partial class GiftsController : SF.Common.Controllers.Infra.ControllerWithResultBase<BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts.GiftsControllerResultBase>
    {
        private async Task LoadAsync(LucyGiftModel lucyGift)
        {
            // Fallbacks: with no internet a retry popup is shown and the fallback has null gifts
            // and permissions kept. A social permission-denied exception gives HasPermissions
            // false, which selects the system-gifts-only view. Other recoverable exceptions give
            // null gifts with permissions kept, which leads to the error result.
            var loadResult = await Exec.AsyncBlock(async () => new
            {
                Gifts = await LoadGiftsUnsafe(),
                HasPermissions = true
            }).With(_executionStrategies.RetryIfNoInternetWithPopup, ViewContext, new
            {
                Gifts = (BRITEVEX.Shared.API.Model.Gifts.CouponData<GiftListItemModel[]>)null,
                HasPermissions = true
            }, StopToken).With(_executionStrategies.ReturnOnException, new
            {
                Gifts = (BRITEVEX.Shared.API.Model.Gifts.CouponData<GiftListItemModel[]>)null,
                HasPermissions = false
            }, (ex) => ex is SF.Common.SocialNetwork.SocialNetworkException && (((SF.Common.SocialNetwork.SocialNetworkException)ex).ErrorType == SocialErrorType.SocialPermissionDenied)).With(_executionStrategies.ReturnOnRecoverableException, new
            {
                Gifts = (BRITEVEX.Shared.API.Model.Gifts.CouponData<GiftListItemModel[]>)null,
                HasPermissions = true
            }).Build();
            // The && short-circuits, so the friends permission is only queried for Facebook
            // logins.
            _popup.HasFriendsPermission = _gameSession.LoginMode == Communicator.Core.LoginMode.Facebook && await _socialNetwork.HasPermission(SocialNetworkPermission.Friends);
            if (loadResult.HasPermissions)
            {
                if (loadResult.Gifts != null)
                {
                    _giftsModel = loadResult.Gifts.Data;
                    _collectData = loadResult.Gifts.CollectData;
                    // Missing collect data falls back to a limit of 99 with 0 collected today.
                    _popup.SetGiftsMaxCount((int)(_collectData?.CollectLimit ?? 99), (int)(_collectData?.TodayCollected ?? 0));
                    await _popup.ShowNormalGifts(_giftsModel, lucyGift);
                }
                else
                {
                    // Null gifts while permissions are held means loading failed, so the
                    // controller finishes with an error result.
                    Complete(new GiftsControllerErrorResult());
                }
            }
            else
            {
                // Without permission the popup starts from 0 collected, and its cap comes from
                // GetGiftCountFromTrs.
                GiftListItemModel[] gifts = await LoadSystemGifts();
                _popup.SetGiftsMaxCount(await GetGiftCountFromTrs(), 0);
                await _popup.ShowNoPermissionGift(gifts, lucyGift);
            }
        }

        private async Task<GiftListItemModel[]> LoadSystemGifts()
        {
            // Each strategy's fallback is an empty array, so a failure shows no system gifts.
            return await Exec.AsyncBlock(async () => await LoadSystemGiftsUnsafe()).With(_executionStrategies.ReturnOnRecoverableException, new GiftListItemModel[0]).With(_executionStrategies.ReturnOnException, new GiftListItemModel[0]).With(_executionStrategies.IgnoreException, new GiftListItemModel[0]).Build();
        }

        /// <summary>
        /// A groupId of -1 returns every daily group. A matching groupId returns a one-item list:
        /// groups 1 and 3 with groupId 3 give [3]. An unmatched id such as 5 returns the full list.
        /// Null stats return null.
        /// </summary>
        private async Task<List<DailyGroupInfo>> GetUserDailyStats(int groupId = -1)
        {
            CouponUserStats stats = await Exec.AsyncBlock(async () => await _lobbyApi.GetUserStats()).With<CouponUserStats>(_executionStrategies.ReturnOnRecoverableException, null).With<CouponUserStats>(_executionStrategies.ReturnOnException, null).Build();
            List<DailyGroupInfo> result = stats?.dailyStats;
            if (groupId > -1 && stats != null && stats.dailyStats.Count > 0)
            {
                foreach (DailyGroupInfo dailyInfo in stats.dailyStats)
                {
                    if (dailyInfo.groupId == groupId)
                    {
                        return new List<DailyGroupInfo>
                        {
                            dailyInfo
                        };
                    }
                }
            }
            return result;
        }

        private async Task<GiftListItemModel[]> LoadSystemGiftsUnsafe()
        {
            var systemGifts = await _bonusApi.GetSystemGifts().ConfigureAwait(false);
            // The first Select parses SystemGiftBonusInfo in place, and ToList forces all parsing
            // to finish before the projection. Items are then ordered by BonusType descending.
            return systemGifts.Select(c =>
                                    {
                                        SystemGiftBonusInfo info = c.bonusInfo as SystemGiftBonusInfo;
                                        if (info == null)
                                        {
                                            return c;
                                        }
                                        info.ParseBonusInfo(_gameSession, _loyaltySettings, _trsService);
                                        return c;
                                    }).ToList().Select(c => new SystemGiftItemModel
                                    {
                                        SenderId = "",
                                        SenderName = "",
                                        CouponType = CouponType.System,
                                        CollectedState = FriendGiftCollectState.Collected,
                                        SendState = FriendGiftSendState.NotSentToday,
                                        CoinsAmount = c.bonusValue,
                                        CouponId = "1",
                                        BonusId = c.bonusId,
                                        BonusType = c.bonusType,
                                        BonusInfo = (SystemGiftBonusInfo)c.bonusInfo
                                    }).OrderByDescending(c => c.BonusType).ToArray();
        }

        private async Task<CouponData<GiftListItemModel[]>> LoadGiftsUnsafe()
        {
            // All three requests start before any await, so they run concurrently. The gifts
            // result is awaited first because its CollectData supplies the send limit.
            var giftsTask = _giftApi.GetGifts().ConfigureAwait(false);
            var todayReceiversTask = GetTodayReceivers().ConfigureAwait(false);
            var friendsTask = _socialNetwork.GetFriends(SocialNetworkFriend.Kind.SocialFriends).ConfigureAwait(false);
            var coupons = await giftsTask;

            // These fields must be set before ToArray below runs the projection that calls
            // GetSendState.
            _sendLimit = coupons.CollectData.SendLimit;
            // A null receivers result becomes an empty array, so Count and Contains in
            // GetSendState work.
            _todayReceivers = await todayReceiversTask ?? new string[0];
            // Friend ids are used only to check membership when choosing a photo URL.
            var facebookFriends = (await friendsTask).ToDictionary(f => f.Id, f => f.FullName);
            // System gifts are concatenated first, so they always come before friends' coupons.
            var systemGifts = await LoadSystemGifts();

            // Null coupon data yields system gifts alone. Otherwise only supported coupons in
            // state New are kept, newest first, with ties broken by the higher couponId. A sender
            // gets a 50-pixel photo URL only if listed among the friends; otherwise the URL is
            // empty.
            return coupons.Data == null
                ? new CouponData<GiftListItemModel[]>(systemGifts, coupons.CollectData)
                : new CouponData<GiftListItemModel[]>(systemGifts
                        .Concat(
                        coupons.Data.Where(IsSupported)
                            .Where(c => c.couponState == Coupon.CouponState.New)
                            .OrderByDescending(c => c.createdTs)
                            .ThenByDescending(c => c.couponId)
                            .Select(c => new FriendGiftItemModel
                            {
                                SenderId = c.senderSnId,
                                SenderName = c.senderName,
                                CouponType = CouponType.Friend,
                                SendState = GetSendState(c.senderSnId),
                                CollectedState = FriendGiftCollectState.Uncollected,
                                CoinsAmount = c.couponValue,
                                CouponId = c.couponId.ToString(),
                                CouponSerialNo = c.couponSerialNo,
                                RawCoupon = c,
                                PhotoUrl = facebookFriends.ContainsKey(c.senderSnId)
                                ? BRITEVEX.Shared.Facebook.FacebookData.FacebookPhotoUrl(c.senderSnId, 50)
                                : ""
                            })).ToArray(), coupons.CollectData);
        }

        /// <summary>
        /// The send limit overrides everything else. With a limit of 5 and 5 receivers today, every
        /// sender gets PlayerLimitReached. Below the limit a sender is NotSentToday only if the
        /// gift manager allows sending and the sender is not already a receiver today; otherwise
        /// Sent.
        /// </summary>
        private FriendGiftSendState GetSendState(string senderSnId)
        {
            if (_todayReceivers.Count >= _sendLimit)
            {
                return FriendGiftSendState.PlayerLimitReached;
            }
            return _giftManager.CanSendGiftTo(senderSnId) && !_todayReceivers.Contains(senderSnId) ? FriendGiftSendState.NotSentToday : FriendGiftSendState.Sent;
        }

        /// <summary>
        /// Only gift type 1 is supported, and other coupon types are dropped from the list.
        /// </summary>
        private static bool IsSupported(Coupon coupon)
        {
            return coupon.giftTypeId == 1;
        }

        /// <summary>
        /// Returns the server collect limit. If that call throws, it falls back to the tier
        /// benefit: the loyalty tier when TRS and loyalty are enabled, otherwise the tier with the
        /// lowest tierId. If the fallback also throws, the result is 0.
        /// </summary>
        private async Task<int> GetGiftCountFromTrs()
        {
            int count = 0;

            try
            {
                CouponData<IReadOnlyList<Coupon>> coupons = await _giftApi.GetGifts();
                count = (int)coupons.CollectData.CollectLimit;
            }
            catch (Exception e)
            {
                try
                {
                    TierInfo tierInfo = _trsService.IsTrsAndLoyaltyEnabled ? _loyaltyService.GetTier() : (await _lobbyApi.GetTiersInfoSafe()).Data.OrderBy(item => item.tierId).First();
                    // A missing benefit 101 or a non-numeric value leaves count at 0, since
                    // TryParse writes 0 on failure.
                    int.TryParse(tierInfo.tierBenefits.FirstOrDefault(item => item.benefitId == 101)?.value ?? "0", out count);
                }
                catch (Exception ee)
                {
                }
            }
            return count;
        }
    }
}
