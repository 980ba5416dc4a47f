// Stand-in for the game's server, which is not rebuilt here: the lobby's calls. The features on
// offer, the promotions, the lobby messages and the personal offers are the server's lists (Features
// starts with the features this stand-in serves; the others start empty); the user's profile, push
// ids, last seen message, reminder time, social account, loyalty points and piggy bank are kept per
// user. A maintenance or update outage (Outage) answers every call with its code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        public const long Maintenance = -16;
        public const long ForceUpdate = -702;
        public const long NewSocialAccount = 1;
        public const int GoldenSpinFeature = 113;
        public const double PiggyCap = 50000;
        private const double PiggyShare = 0.1;
        private static readonly TimeSpan OfferDuration = TimeSpan.FromHours(2);
        private static readonly string[] TierNames = { "Bronze", "Silver", "Gold", "Platinum", "Diamond", "Royal Diamond", "Black Diamond" };
        private static readonly long[] TierPoints = { 0, 100, 500, 2000, 10000, 50000, 200000 };

        private readonly Dictionary<string, User> _usersBySn = new Dictionary<string, User>();

        /// <summary>The code every call answers while set: Maintenance or ForceUpdate; 0 for none.</summary>
        public long Outage { get; set; }

        /// <summary>
        /// The features users have: loyalty, reminders, Tournamania, personal offers, auto spin,
        /// piggy bank, golden spin, rate us and its reward, like us.
        /// </summary>
        public readonly HashSet<int> Features = new HashSet<int> { 2, 4, 5, 20, 26, 78, GoldenSpinFeature, 317, 384, 396 };

        public readonly List<Promotion> Promotions = new List<Promotion>();
        public readonly List<Message> Messages = new List<Message>();
        public readonly List<Offer> Offers = new List<Offer>();

        private partial class User
        {
            public long LastSeenMessage;
            public long LastReminderTs;
            public string PushSupplierId;
            public string PushVendorId;
            public readonly List<string> ClientEvents = new List<string>();
            public Offer ActiveOffer;
            public DateTimeOffset ActiveOfferEnds;

            public int Tier
            {
                get { return TierPoints.Count(p => p <= LoyaltyPoints) - 1; }
            }

            public object TierInfo()
            {
                return new { currentTierId = Tier, nextTierId = Tier + 1 < TierPoints.Length ? Tier + 1 : (int?) null, loyaltyPoints = LoyaltyPoints };
            }
        }

        public class Promotion
        {
            public int id;
            public string type;
            public int segment_id;
            public bool active = true;
            public long due;
            public string description;
            public object data;
        }

        public class Message
        {
            public long message_id;
            public int message_priority;
            public string message_url;
            public string act_data;
            public int message_act_id;
            public int message_type_id;
            public long created_ts;
            public int rotation_time;
        }

        /// <summary>A personal offer; its triggers are named as the client's trigger types, its filters by the client's filter type values.</summary>
        public class Offer
        {
            public long offerId;
            public double offerCoinsAmount;
            public double basicCoinsAmount;
            public int discountPercent;
            public double offerCoinsCost;
            public string mobileProductID;
            public List<Trigger> offerTriggersTypeId = new List<Trigger>();
            public List<Filter> filters = new List<Filter>();
            public int maxTransactionNumber;
            public int currentTransactionCount;
        }

        public class Trigger
        {
            public TriggerType triggerType;
            public long coolDownPeriod;
            public int value;
        }

        public class TriggerType
        {
            public string triggerType;
        }

        public class Filter
        {
            public string offerFilterTypeId;
            public double minValue;
            public double maxValue;
        }

        private object AvailableFeatures(Dictionary<string, string> f)
        {
            var wanted = (Field(f, "wanted_features") ?? string.Empty).Split(',');
            return Features.Where(id => wanted.Contains(id.ToString(CultureInfo.InvariantCulture))).Select(id => new { featureId = id }).ToArray();
        }

        private List<Promotion> ActivePromotions()
        {
            return Promotions.Where(p => p.active && p.due > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()).ToList();
        }

        /// <summary>The messages after the last one the user has seen, keyed by id.</summary>
        private Dictionary<string, Message> UserMessages(User user)
        {
            return Messages.Where(m => m.message_id > user.LastSeenMessage).ToDictionary(m => m.message_id.ToString(CultureInfo.InvariantCulture));
        }

        private static object UpdateUser(User user, string call, Dictionary<string, string> f)
        {
            switch (call)
            {
                case "UPDATE_LAST_MESSAGE_ID":
                    user.LastSeenMessage = Math.Max(user.LastSeenMessage, LongField(f, "last_message_id"));
                    return new { last_message_id = user.LastSeenMessage };
                case "UPDATE_USER_INFO":
                    user.FirstName = Field(f, "firstname");
                    user.LastName = Field(f, "lastname");
                    return new { first_name = user.FirstName, last_name = user.LastName };
                case "UPDATE_MOBILE_USER_INFO":
                    user.PushSupplierId = Field(f, "supplier_id");
                    user.PushVendorId = Field(f, "vendor_id");
                    return new { supplier_id = user.PushSupplierId, vendor_id = user.PushVendorId };
                case "UPDATE_REMINDER_TS":
                    user.LastReminderTs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    return new { last_reminder_ts = user.LastReminderTs };
                default:
                    user.ClientEvents.Add(Field(f, "event_type"));
                    return new { event_type = Field(f, "event_type") };
            }
        }

        /// <summary>The friends' (and the user's own) standing, keyed by social id.</summary>
        private object Highscores(Dictionary<string, string> f)
        {
            User friend;
            return (Field(f, "friend_ids") ?? string.Empty).Split(',').Where(id => _usersBySn.TryGetValue(id, out friend)).Distinct()
                .ToDictionary(id => id, id => new { balance = _usersBySn[id].Balance, first_name = _usersBySn[id].FirstName, last_name = _usersBySn[id].LastName, level = _usersBySn[id].Level, sn_id = id });
        }

        /// <summary>Signs in by social id; an unknown id registers an account, answered with code 1.</summary>
        private object SocialLogin(Dictionary<string, string> f)
        {
            var snId = Field(f, "user_sn_id");
            if (string.IsNullOrEmpty(snId))
                throw new ServerError(GenericError, "no social id");
            User user;
            var isNew = !_usersBySn.TryGetValue(snId, out user);
            if (isNew)
                _usersBySn[snId] = user = new User { Id = ++_lastUserId, Balance = StartBalance, Created = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), SnId = snId };
            NewSession(user);
            var code = isNew ? NewSocialAccount : 0;
            return new
            {
                result = new { user_id = user.Id.ToString(CultureInfo.InvariantCulture), session_id = user.SessionId, installation_ts = user.Created, welcome_bonus = 0.0, is_associated = true, last_reminder_ts = user.LastReminderTs },
                service = new { errorCode = code, code }
            };
        }

        /// <summary>Joins the device's guest account to the social id: signing in by that id reaches the guest's progress.</summary>
        private object Associate(User social, Dictionary<string, string> f)
        {
            User guest;
            if (!_usersByDevice.TryGetValue(Device(f), out guest))
                throw new ServerError(PlayerNotFound, "player not found");
            guest.SnId = Field(f, "target_id") ?? social.SnId;
            _usersBySn[guest.SnId] = guest;
            return new { is_associated = true };
        }

        private static object TiersInfo()
        {
            return Enumerable.Range(0, TierPoints.Length).Select(tier => new
            {
                tierId = tier,
                tierName = TierNames[tier],
                requiredLoyaltyPoints = TierPoints[tier],
                maximumLoyaltyPoints = tier + 1 < TierPoints.Length ? TierPoints[tier + 1] - 1 : long.MaxValue,
                tierBenefits = new[] { new { benefitId = 1, tierId = tier, active = true, realValue = 1 + tier / 10.0, value = "+" + tier * 10 + "% wheel bonus" } }
            }).ToList();
        }

        /// <summary>
        /// The personal offers: the list on offer; a trigger makes the first of the given offers that
        /// it triggers and that has purchases left the user's active offer for two hours.
        /// </summary>
        private object PersonalOffer(User user, string call, Dictionary<string, string> f)
        {
            if (call == "get_po_initial_data.do")
                return new { userInitalData = Offers };
            if (call == "handle_triggered_event.do")
            {
                var ids = (Field(f, "offer_ids") ?? string.Empty).Split(',');
                var offer = Offers.FirstOrDefault(o => ids.Contains(o.offerId.ToString(CultureInfo.InvariantCulture)) && o.currentTransactionCount < o.maxTransactionNumber
                    && o.offerTriggersTypeId.Any(t => t.triggerType.triggerType == Field(f, "trigger_type")));
                if (offer != null)
                {
                    user.ActiveOffer = offer;
                    user.ActiveOfferEnds = DateTimeOffset.UtcNow + OfferDuration;
                }
            }
            var active = user.ActiveOfferEnds > DateTimeOffset.UtcNow ? user.ActiveOffer : null;
            return new
            {
                offerId = active != null ? active.offerId : 0,
                totalRewards = active != null ? active.offerCoinsAmount : 0,
                timeToFinishInSeconds = active != null ? (long) (user.ActiveOfferEnds - DateTimeOffset.UtcNow).TotalSeconds : 0,
                creationTime = active != null ? (user.ActiveOfferEnds - OfferDuration).ToUnixTimeMilliseconds() : 0,
                maxTransactionCount = active != null ? active.maxTransactionNumber : 0,
                currentTransactionCount = active != null ? active.currentTransactionCount : 0,
                userOfferTriggerTypes = active != null ? active.offerTriggersTypeId : new List<Trigger>()
            };
        }

        private static object PiggyBank(User user)
        {
            return new { balance = user.PiggyBalance, piggyCap = PiggyCap, isPiggyBankPopupShown = user.PiggyPopupShown, bankCreationTimestamp = user.Created, goal = PiggyCap / 2 };
        }

        /// <summary>The token a purchase of the piggy bank goes with: the user and the balance it breaks.</summary>
        private static object PiggyBankPaymentToken(User user)
        {
            return new { token = string.Format(CultureInfo.InvariantCulture, "piggy-{0}-{1}", user.Id, (long) user.PiggyBalance) };
        }
    }
}
