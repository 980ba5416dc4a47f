// Stand-in for the game's server, which is not rebuilt here: the bonus service. The hourly bonus
// credits by level and step and then cools down; after four collects the step is the daily wheel
// (mega bonus), spun and then collected by its bonus id. The golden wheel spins only when a paid
// golden spin waits for the user (GoldenSpinsPaid, which a completed purchase adds); a spun and not
// collected golden wheel is what needRecover and the user's bonuses report. System gifts are
// collected or rejected by id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        public const long BonusNotReady = -8;
        public const long BonusCollected = -2;

        /// <summary>The wheels' segments, by id, in thousands of coins.</summary>
        private static readonly int[] WheelSegments = { 1, 2, 3, 4, 5, 7, 10, 20 };
        private const int GoldenWheelFactor = 10;
        private const int FriendsModifier = 10;
        private const int LikesModifier = 10;

        /// <summary>The time between two bonuses of the hourly steps.</summary>
        public TimeSpan HourlyCooldown { get; set; } = TimeSpan.FromHours(1);

        private partial class User
        {
            public const int MegaBonusStep = 4;

            public int BonusCounter;
            public DateTimeOffset NextBonus = DateTimeOffset.MinValue;
            public int GoldenSpinsPaid;
            public bool RateUsCollected;
            public readonly Dictionary<long, WheelSpin> Wheels = new Dictionary<long, WheelSpin>();
            public readonly List<SystemGift> SystemGifts = new List<SystemGift>();

            public int SecondsToBonus
            {
                get { return Math.Max(0, (int) Math.Ceiling((NextBonus - DateTimeOffset.UtcNow).TotalSeconds)); }
            }

            public double HourlyBonusValue()
            {
                return 100.0 * (Level + 4) * (BonusCounter + 1);
            }

            public object HourlyBonusInfo()
            {
                return new { specialBonusCounter = BonusCounter, timeToNextBonus = SecondsToBonus, timeToLottoBonus = 0, timeToDisableLottoBonus = 0, lottoActive = false };
            }

            /// <summary>Credits a bonus, moves the step on (or back to the start after the wheel) and starts the cooldown.</summary>
            public void CreditBonus(double value, bool wheel, TimeSpan cooldown)
            {
                Balance += value;
                BonusCounter = wheel ? 0 : BonusCounter + 1;
                NextBonus = DateTimeOffset.UtcNow + cooldown;
            }
        }

        private class WheelValues
        {
            public double bonusMultiplier;
            public double totalMaxMegaBonusValue;
            public int friendsCount;
            public int friendsModifier;
            public int likesModifier;
            public Dictionary<string, double> segments;
            public Dictionary<string, bool> specialSegments;
        }

        private class WheelSpin
        {
            public long bonusId;
            public string bonusType;
            public double totalAmount;
            public double megaBonusAmount;
            public double likeBonusAmount;
            public double friendsBonusAmount;
            public object[] bonusSegments;
            public int winId;
            public int friendsPercent;
            public int likePercent;
            public double bonusIfLiked;
            public int? tierId;
            public long spunAt;
        }

        private class SystemGift
        {
            public long bonusId;
            public string bonusType;
            public long bonusActiveFromTs;
            public long bonusActiveToTs;
            public double bonusValue;
            public object bonusInfo;
        }

        private static bool Golden(string bonusType)
        {
            return bonusType == "GOLDEN_SPIN";
        }

        /// <summary>The wheel's segments by level and loyalty tier; the golden wheel pays ten times more.</summary>
        private static WheelValues MegaBonusValues(User user, string bonusType)
        {
            var multiplier = (1 + user.Level / 10.0) * (1 + user.Tier / 10.0) * (Golden(bonusType) ? GoldenWheelFactor : 1);
            var segments = Enumerable.Range(0, WheelSegments.Length).ToDictionary(i => (i + 1).ToString(CultureInfo.InvariantCulture), i => 1000.0 * WheelSegments[i]);
            return new WheelValues
            {
                bonusMultiplier = multiplier,
                totalMaxMegaBonusValue = segments.Values.Max() * multiplier * (1 + LikesModifier / 100.0),
                friendsModifier = FriendsModifier,
                likesModifier = LikesModifier,
                segments = segments,
                specialSegments = segments.ToDictionary(s => s.Key, s => s.Value == segments.Values.Max())
            };
        }

        private object SpinMegaBonus(User user, string bonusType)
        {
            if (Golden(bonusType) ? user.GoldenSpinsPaid == 0 : user.BonusCounter < User.MegaBonusStep || user.SecondsToBonus > 0)
                throw new ServerError(BonusNotReady, "no wheel to spin");
            if (Golden(bonusType))
                user.GoldenSpinsPaid--;
            var values = MegaBonusValues(user, bonusType);
            var winId = _random.Next(WheelSegments.Length) + 1;
            var amount = values.segments[winId.ToString(CultureInfo.InvariantCulture)] * values.bonusMultiplier;
            var spin = new WheelSpin
            {
                bonusId = _random.NextInt64(1, long.MaxValue),
                bonusType = bonusType,
                megaBonusAmount = amount,
                totalAmount = amount,
                bonusIfLiked = amount * LikesModifier / 100,
                likePercent = LikesModifier,
                bonusSegments = Enumerable.Range(1, WheelSegments.Length).Select(id => (object) new
                {
                    segmentId = id,
                    value = (int) Math.Round(1000 * WheelSegments[id - 1] * values.bonusMultiplier),
                    weight = 1,
                    multiplier = values.bonusMultiplier,
                    specialSegment = id == WheelSegments.Length
                }).ToArray(),
                winId = winId,
                tierId = user.Tier,
                spunAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };
            user.Wheels[spin.bonusId] = spin;
            return spin;
        }

        /// <summary>The collect call of every bonus type: hourly, the wheels, system gifts.</summary>
        private object CollectBonus(User user, Dictionary<string, string> f)
        {
            var bonusType = Field(f, "bonusType");
            if (bonusType == "SPECIAL_BONUS")
            {
                if (user.SecondsToBonus > 0 || user.BonusCounter >= User.MegaBonusStep)
                    throw new ServerError(BonusNotReady, "hourly bonus not ready");
                var value = user.HourlyBonusValue();
                user.CreditBonus(value, false, HourlyCooldown);
                return new { balance = user.Balance, bonusId = 0L, bonusInfo = user.HourlyBonusInfo(), bonusOperationStatus = "SUCCESS", bonusType, bonusValue = value };
            }
            if (bonusType == "MEGA_BONUS" || Golden(bonusType))
            {
                WheelSpin spin;
                if (!user.Wheels.TryGetValue(LongField(f, "bonusID"), out spin))
                    throw new ServerError(BonusCollected, "bonus already collected");
                user.Wheels.Remove(spin.bonusId);
                var value = spin.totalAmount + (IntField(f, "like") == 1 ? spin.bonusIfLiked : 0);
                if (Golden(bonusType))
                    user.Balance += value;
                else
                    user.CreditBonus(value, true, HourlyCooldown);
                return new
                {
                    bonusId = spin.bonusId,
                    bonusValue = value,
                    bonusType,
                    bonusOperationStatus = "SUCCESS",
                    balance = user.Balance,
                    bonusInfo = new { specialBonusCounter = user.BonusCounter, timeToNextBonus = user.SecondsToBonus, interval = (int) HourlyCooldown.TotalSeconds, likeBonusAmount = spin.bonusIfLiked },
                    respinAvailable = false,
                    goldenSpinFlow = !Golden(bonusType) && Features.Contains(GoldenSpinFeature) ? 1 : 0
                };
            }
            var gift = user.SystemGifts.FirstOrDefault(g => g.bonusId == LongField(f, "bonusId") && (string.IsNullOrEmpty(bonusType) || g.bonusType == bonusType));
            if (gift == null)
                throw new ServerError(BonusCollected, "bonus already collected");
            user.SystemGifts.Remove(gift);
            user.Balance += gift.bonusValue;
            return new { gift.bonusId, gift.bonusValue, gift.bonusType, bonusOperationStatus = "SUCCESS", balance = user.Balance };
        }

        /// <summary>A spun golden wheel that is not collected is to be recovered.</summary>
        private static object NeedRecover(User user)
        {
            var golden = user.Wheels.Values.FirstOrDefault(w => Golden(w.bonusType));
            return new { bonusType = golden != null ? golden.bonusType : "MEGA_BONUS", needRecover = golden != null };
        }

        private static object UserBonuses(User user)
        {
            return user.Wheels.Values.Where(w => Golden(w.bonusType)).Select(w => (object) new
            {
                w.bonusId,
                w.bonusType,
                bonusActiveFromTs = w.spunAt,
                bonusActiveToTs = w.spunAt + (long) TimeSpan.FromDays(1).TotalMilliseconds,
                bonusValue = w.totalAmount,
                bonusInfo = new { origTransactionAmount = w.totalAmount, spinResultDto = w }
            }).Concat(user.SystemGifts).ToList();
        }

        /// <summary>Rating the game pays once, by level.</summary>
        private static object CollectRateUsReward(User user)
        {
            if (user.RateUsCollected)
                throw new ServerError(BonusCollected, "rate us reward already collected");
            user.RateUsCollected = true;
            var reward = 500.0 * user.Level;
            user.Balance += reward;
            return new { userBalance = user.Balance, rewardAmount = reward };
        }

        private static long LongField(Dictionary<string, string> f, string name)
        {
            long value;
            return long.TryParse(Field(f, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
