// Stand-in for the game's server, which is not rebuilt here: the gift and coupon calls. A sent gift
// is a coupon kept for each of its receivers (their social network id, or their user id when they
// have none) until it is collected, gained or rejected; collecting or gaining a coin coupon credits
// its value once. Coupons expire after a week, and the day's sends and collects are limited.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace GameServer
{
    public partial class Server
    {
        public const long CouponExpired = 1002;
        public const long CouponAlreadyCollected = 1009;
        public const long CouponSendLimit = 1008;
        public const long CouponCollectLimit = 1012;
        public const long LucyNotReady = 301;
        public const int SendLimit = 50;
        public const int CollectLimit = 25;
        public const double CoinGiftValue = 1000;
        public const double LucyGiftAmount = 2500;
        public const double RewardForUpdateAmount = 5000;
        public const double InviteBonus = 100;
        private const int GiftGroup = 1;
        private static readonly TimeSpan CouponLifetime = TimeSpan.FromDays(7);
        private static readonly TimeSpan LucyInterval = TimeSpan.FromDays(1);
        private static readonly string[] GiftTypes = { "Coins", "Spins5", "Spins10" };

        private readonly List<GiftCoupon> _coupons = new List<GiftCoupon>();
        private long _lastCouponId;

        /// <summary>
        /// The time the gift calls go by, so that coupons can be aged.
        /// </summary>
        public Func<DateTimeOffset> GiftClock { get; set; } = () => DateTimeOffset.UtcNow;

        private class GiftCoupon
        {
            public long Id;
            public string Token;
            public int TypeId;
            public double Value;
            public User Sender;
            public string SenderSnId;
            public string SenderFirstName;
            public string SenderLastName;
            /// <summary>Null for a sharing coupon, which anyone but its sender may take.</summary>
            public string Receiver;
            public DateTimeOffset Created;
            public User TakenBy;
            public DateTimeOffset Taken;
            public bool Rejected;

            public bool IsPending => TakenBy == null && !Rejected;
        }

        private static string GiftKey(User user, Dictionary<string, string> f)
        {
            var snId = Field(f, "userSnId") ?? Field(f, "user_sn_id");
            if (!string.IsNullOrEmpty(snId))
                user.SnId = snId;
            return user.SnId ?? user.Id.ToString(CultureInfo.InvariantCulture);
        }

        private static int GiftTypeId(string name)
        {
            int id;
            if (int.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) && id >= 1 && id <= GiftTypes.Length)
                return id;
            if (name == "FreeSpin")
                return 2;
            var index = Array.IndexOf(GiftTypes, name);
            if (index < 0)
                throw new ServerError(GenericError, "unknown gift type");
            return index + 1;
        }

        private bool IsToday(DateTimeOffset time)
        {
            return time.UtcDateTime.Date == GiftClock().UtcDateTime.Date;
        }

        private bool IsExpired(GiftCoupon coupon)
        {
            return GiftClock() - coupon.Created > CouponLifetime;
        }

        private IEnumerable<GiftCoupon> PendingFor(User user, Dictionary<string, string> f)
        {
            var key = GiftKey(user, f);
            return _coupons.Where(c => c.IsPending && c.Receiver == key);
        }

        private GiftCoupon NewCoupon(User sender, Dictionary<string, string> f, string receiver)
        {
            var coupon = new GiftCoupon
            {
                Id = ++_lastCouponId,
                TypeId = GiftTypeId(Field(f, "couponTypeId") ?? "Coins"),
                Sender = sender,
                SenderSnId = GiftKey(sender, f),
                SenderFirstName = Field(f, "userFirstName") ?? string.Empty,
                SenderLastName = Field(f, "userLastName") ?? string.Empty,
                Receiver = receiver,
                Created = GiftClock()
            };
            coupon.Token = "c" + coupon.Id.ToString(CultureInfo.InvariantCulture) + "-" + _random.NextInt64(1, long.MaxValue).ToString("x", CultureInfo.InvariantCulture);
            coupon.Value = coupon.TypeId == 1 ? CoinGiftValue : coupon.TypeId == 2 ? 5 : 10;
            _coupons.Add(coupon);
            return coupon;
        }

        private object CouponLight(GiftCoupon coupon)
        {
            return new { couponId = coupon.Id, couponToken = coupon.Token };
        }

        private object CouponDto(GiftCoupon coupon)
        {
            var created = coupon.Created.UtcDateTime;
            return new
            {
                couponId = coupon.Id,
                couponToken = coupon.Token,
                couponSerialNo = "S" + coupon.Id.ToString("D8", CultureInfo.InvariantCulture),
                giftTypeId = coupon.TypeId,
                giftTypeValue = GiftTypes[coupon.TypeId - 1],
                senderSnId = coupon.SenderSnId,
                senderFirstName = coupon.SenderFirstName,
                senderLastName = coupon.SenderLastName,
                senderName = (coupon.SenderFirstName + " " + coupon.SenderLastName).Trim(),
                isUserToUser = coupon.Receiver != null ? 1 : 0,
                isGiftBackAllowed = coupon.Receiver != null ? 1 : 0,
                status = coupon.IsPending ? 0 : 1,
                createdTs = coupon.Created.ToUnixTimeMilliseconds(),
                statusChangeTs = (coupon.TakenBy != null ? coupon.Taken : coupon.Created).ToUnixTimeMilliseconds(),
                createdDay = created.Year * 1000 + created.DayOfYear,
                errorCode = IsExpired(coupon) ? CouponExpired : 0,
                couponState = "New",
                couponValue = coupon.Value,
                TotalMultiplier = 1
            };
        }

        private object CollectedDto(GiftCoupon coupon)
        {
            return new
            {
                giftRewardType = coupon.TypeId == 1 ? 1 : 2,
                giftTypeId = coupon.TypeId,
                groupId = GiftGroup,
                quantity = coupon.Value,
                multiplier = 1.0,
                token = coupon.Token,
                senderSnId = coupon.SenderSnId,
                senderFirstName = coupon.SenderFirstName,
                senderLastName = coupon.SenderLastName,
                isGiftBackAllowed = coupon.Receiver != null,
                RawCoupon = CouponDto(coupon)
            };
        }

        private int CollectedToday(User user)
        {
            return _coupons.Count(c => c.TakenBy == user && IsToday(c.Taken));
        }

        private string[] ReceiversToday(User user)
        {
            return _coupons.Where(c => c.Sender == user && c.Receiver != null && IsToday(c.Created)).Select(c => c.Receiver).Distinct().ToArray();
        }

        /// <summary>
        /// Finds the coupon the user may take by its token: one sent to them, or a sharing coupon of
        /// someone else. Taken, rejected and expired coupons answer their error codes.
        /// </summary>
        private GiftCoupon Takeable(User user, Dictionary<string, string> f, string token)
        {
            var key = GiftKey(user, f);
            var coupon = _coupons.FirstOrDefault(c => c.Token == token && (c.Receiver == key || (c.Receiver == null && c.Sender != user)));
            if (coupon == null || !coupon.IsPending)
                throw new ServerError(CouponAlreadyCollected, "coupon already collected");
            if (IsExpired(coupon))
                throw new ServerError(CouponExpired, "coupon expired");
            return coupon;
        }

        private void Take(User user, GiftCoupon coupon)
        {
            coupon.TakenBy = user;
            coupon.Taken = GiftClock();
            if (coupon.TypeId == 1)
                user.Balance += coupon.Value;
        }

        private string TodayReceivers(User user)
        {
            return string.Join(",", ReceiversToday(user));
        }

        /// <summary>The coupon server's list answer, with the day's counters beside the result.</summary>
        private string UserCoupons(User user, Dictionary<string, string> f)
        {
            return JsonConvert.SerializeObject(new
            {
                result = PendingFor(user, f).OrderBy(c => c.Id).Select(CouponDto).ToArray(),
                code = 0L,
                todayCollected = CollectedToday(user),
                sendLimit = SendLimit,
                collectLimit = CollectLimit,
                collectAllAvailable = PendingFor(user, f).Any(c => !IsExpired(c))
            });
        }

        private object SendCoupon(User user, Dictionary<string, string> f)
        {
            var receivers = (Field(f, "recieversCSL") ?? string.Empty).Split(',').Where(r => r.Length > 0).Distinct().ToArray();
            if (receivers.Length == 0)
                throw new ServerError(GenericError, "no receivers");
            if (ReceiversToday(user).Union(receivers).Count() > SendLimit)
                throw new ServerError(CouponSendLimit, "send limit reached");
            GiftCoupon last = null;
            foreach (var receiver in receivers)
                last = NewCoupon(user, f, receiver);
            return CouponLight(last);
        }

        private object CollectCoupon(User user, Dictionary<string, string> f)
        {
            var coupon = Takeable(user, f, Field(f, "token"));
            if (CollectedToday(user) >= CollectLimit)
                throw new ServerError(CouponCollectLimit, "collect limit reached");
            Take(user, coupon);
            return CollectedDto(coupon);
        }

        private object CollectAllCoupons(User user, Dictionary<string, string> f)
        {
            var collected = new List<object>();
            foreach (var coupon in PendingFor(user, f).Where(c => !IsExpired(c)).OrderBy(c => c.Id).ToList())
            {
                if (CollectedToday(user) >= CollectLimit)
                    break;
                Take(user, coupon);
                collected.Add(CollectedDto(coupon));
            }
            return new { collectedCoupons = collected };
        }

        private object UserStats(User user, Dictionary<string, string> f)
        {
            GiftKey(user, f);
            var types = Enumerable.Range(1, GiftTypes.Length).Select(typeId => new
            {
                typeId,
                collected = _coupons.Count(c => c.TakenBy == user && c.TypeId == typeId && IsToday(c.Taken)),
                sent = _coupons.Count(c => c.Sender == user && c.TypeId == typeId && IsToday(c.Created)),
                receivers = _coupons.Where(c => c.Sender == user && c.TypeId == typeId && c.Receiver != null && IsToday(c.Created)).Select(c => c.Receiver).Distinct().ToArray()
            }).ToArray();
            return new
            {
                collectAllAvailable = PendingFor(user, f).Any(c => !IsExpired(c)),
                dailyStats = new[] { new { groupId = GiftGroup, sendLimit = SendLimit, collectLimit = CollectLimit, types } }
            };
        }

        private object GainCoupon(User user, Dictionary<string, string> f)
        {
            var coupon = Takeable(user, f, Field(f, "p_coupon_token"));
            Take(user, coupon);
            return new
            {
                balance = user.Balance,
                tier_id = 0,
                reward = coupon.TypeId == 1 ? coupon.Value : 0,
                spin_amount = coupon.TypeId == 1 ? 0 : (int)coupon.Value,
                game_gift_type = coupon.TypeId
            };
        }

        private object GainAllCoupons(User user, Dictionary<string, string> f)
        {
            var gained = PendingFor(user, f).Where(c => c.TypeId == 1 && !IsExpired(c)).OrderBy(c => c.Id).ToList();
            foreach (var coupon in gained)
                Take(user, coupon);
            return new
            {
                total_collected_rewards = gained.Sum(c => c.Value),
                collected_gifts_amount = gained.Count,
                collected_coupons = gained.Select(c => new { token = c.Token, status = 1 }).ToArray()
            };
        }

        private object SharingCoupon(User user, Dictionary<string, string> f)
        {
            return CouponLight(NewCoupon(user, f, null));
        }

        private object SharingVsCoupon(User user, Dictionary<string, string> f)
        {
            var coupon = NewCoupon(user, f, null);
            return new { message = coupon.Token, coupon_type = GiftTypes[coupon.TypeId - 1] };
        }

        private object RejectCoupon(User user, Dictionary<string, string> f)
        {
            var key = GiftKey(user, f);
            var coupon = _coupons.FirstOrDefault(c => c.Id.ToString(CultureInfo.InvariantCulture) == Field(f, "couponId") && c.Receiver == key && c.IsPending);
            if (coupon == null)
                throw new ServerError(CouponAlreadyCollected, "no such coupon");
            coupon.Rejected = true;
            return new object();
        }

        private object LucyGift(User user)
        {
            var now = GiftClock();
            if (user.LucyCollected.HasValue && now - user.LucyCollected.Value < LucyInterval)
                throw new ServerError(LucyNotReady, "house gift not ready");
            user.LucyCollected = now;
            user.Balance += LucyGiftAmount;
            return new { amount = LucyGiftAmount, balance = user.Balance };
        }

        private object RewardForUpdate(User user)
        {
            if (user.RewardForUpdateCollected)
                throw new ServerError(GenericError, "reward already collected");
            user.RewardForUpdateCollected = true;
            user.Balance += RewardForUpdateAmount;
            return new { amount = RewardForUpdateAmount, balance = user.Balance };
        }

        private object InviteFriends(User user, Dictionary<string, string> f)
        {
            var invited = (Field(f, "friendsCredentials") ?? string.Empty).Split(',').Where(i => i.Length > 0).Except(user.InvitedFriends).Distinct().ToList();
            if (invited.Count > 0 && user.InvitedFriends.Count == 0)
                user.FirstInvite = GiftClock();
            user.InvitedFriends.AddRange(invited);
            user.Balance += invited.Count * InviteBonus;
            return new
            {
                operationStatus = "OK",
                invitedFriends = user.InvitedFriends.ToArray(),
                balance = user.Balance,
                bonusValue = invited.Count * InviteBonus,
                bonusHistoryStoring = false
            };
        }

        private object InvitedFriends(User user)
        {
            return new { firstInviteInMillis = user.FirstInvite?.ToUnixTimeMilliseconds() ?? 0L, invitedFriends = user.InvitedFriends.ToArray() };
        }
    }
}
