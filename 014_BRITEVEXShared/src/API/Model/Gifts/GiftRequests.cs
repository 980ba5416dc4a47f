/*
 * Request and response shapes for gifts and coupons, plus CouponKind, a registry of known gift
 * kinds keyed by numeric id. Requests inherit AuthenticatedRequestBase; most fix their command in
 * a readonly cmd that is initialized inline. CollectGiftRequest and UserStatsRequest have no cmd
 * and instead inherit okResponseOnError from GiftRequestBase. Each CouponKind registers itself in
 * a static dictionary as it is built, and GetCouponKindById maps an id back to its kind, falling
 * back to Unsupported. Coupon pairs the raw gift fields with helpers that cast giftTypeId to
 * CouponType and pass errorCode to ServerErrorRegistry.
 */
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Server.Model;
using System.Collections.Generic;

namespace BRITEVEX.Shared.API.Model.Gifts
{
    public class CollectRateUsRewardRequest : AuthenticatedRequestBase
    {
        public bool isNegativeFeedback;

        public readonly string cmd = "collectBonus.do";
    }

    public class CollectRateUsRewardResponse
    {
        public double userBalance;
        public double rewardAmount;
    }

    public class CollectAllGiftsRequest : AuthenticatedRequestBase
    {
        public string sessionId;
        public string userSnId;
        public string userId;
        public readonly string cmd = "collectAllCoupons.do";
    }

    /// <summary>
    /// Binds a payload of any type to its CollectData; both are readonly and set only in the
    /// constructor, so the pair cannot be re-pointed, though the objects they refer to can still
    /// change.
    /// </summary>
    public class CouponData<T>
    {
        public readonly T Data;
        public readonly CollectData CollectData;

        public CouponData(T data, CollectData collectData)
        {
            Data = data;
            CollectData = collectData;
        }
    }

    /// <summary>
    /// A fixed set of gift kinds, each with an id and a display name; equality and hashing use Id,
    /// so two kinds of the same runtime type with equal ids are equal.
    /// </summary>
    public class CouponKind
    {
        private readonly int _id;
        /// <summary>
        /// Must stay above the static instances: static initializers run in textual order, and each
        /// constructor adds to this dictionary, so moving it below them would leave it null when
        /// the first kind registers.
        /// </summary>
        private static readonly Dictionary<int, CouponKind> CouponKinds = new Dictionary<int, CouponKind>();

        /// <summary>
        /// Registered under -1 like any other kind, so GetCouponKindById(-1) returns this same
        /// instance.
        /// </summary>
        public static readonly CouponKind Unsupported = new CouponKind(-1, "Unsupported");
        public static readonly CouponKind FreeCoins = new CouponKind(1, "Free Coins");
        public static readonly CouponKind FreeSpins5 = new CouponKind(2, "Free Spins 5");
        public static readonly CouponKind FreeSpins10 = new CouponKind(3, "Free Spins 10");
        public static readonly CouponKind UserBonus = new CouponKind(4, "User Bonus");
        /// <summary>
        /// Ids are not declared in numeric order (63, 65, 64 and so on), which the dictionary
        /// allows, but each id must be unique: Dictionary.Add throws on a repeat, and that would
        /// fail the whole type's static setup.
        /// </summary>
        public static readonly CouponKind MysteryGift = new CouponKind(63, "Mystery Gift");
        public static readonly CouponKind CollectiblesCard = new CouponKind(65, "Collectibles card gift");
        public static readonly CouponKind GiftAfterPurchaseOption1 = new CouponKind(64, "Gift After Purchase Option 1");
        public static readonly CouponKind GiftAfterPurchaseOption2 = new CouponKind(66, "Gift After Purchase Option 2");
        public static readonly CouponKind GiftAfterPurchaseOption3 = new CouponKind(67, "Gift After Purchase Option 3");
        public static readonly CouponKind GiftAfterPurchaseOption4 = new CouponKind(68, "Gift After Purchase Option 4");
        public static readonly CouponKind GiftAfterPurchaseOption5 = new CouponKind(69, "Gift After Purchase Option 5");
        public static readonly CouponKind GiftAfterPurchaseOption6 = new CouponKind(70, "Gift After Purchase Option 6");
        public static readonly CouponKind GiftAfterPurchaseOptionBells = new CouponKind(71, "Gift After Purchase Option Bells");
        public static readonly CouponKind GiftAfterPurchaseOptionLeaf = new CouponKind(72, "Gift After Purchase Option Leaf");
        public static readonly CouponKind GiftAfterPurchaseOptionLucy = new CouponKind(73, "Gift After Purchase Option Lucy");
        public static readonly CouponKind GiftAfterPurchaseOptionHeart = new CouponKind(74, "Gift After Purchase Option Heart");
        public static readonly CouponKind GiftAfterPurchaseOptionTurkey = new CouponKind(75, "Gift After Purchase Option Turkey");
        public static readonly CouponKind GiftAfterPurchaseOptionHat = new CouponKind(76, "Gift After Purchase Option Hat");
        public static readonly CouponKind GiftAfterPurchaseOptionEgg = new CouponKind(77, "Gift After Purchase Option Egg");
        public static readonly CouponKind GiftAfterPurchaseOptionHappyNewYear = new CouponKind(78, "Gift After Purchase Option Happy New Year");
        public static readonly CouponKind GiftAfterPurchaseOptionPumpkin = new CouponKind(79, "Gift After Purchase Option Pumpkin");
        public static readonly CouponKind First5ClickersGet500Coins = new CouponKind(10, "First 5 Clickers Get 500 Coins");
        public static readonly CouponKind First5ClickersGet200Coins = new CouponKind(14, "First 5 Clickers Get 200 Coins");
        public static readonly CouponKind First5ClickersGet200Coins2 = new CouponKind(62, "First 5 Clickers Get 200 Coins 62");
        public static readonly CouponKind First5ClickersGet300Coins = new CouponKind(12, "First 5 Clickers Get 300 coins");
        public static readonly CouponKind First5ClickersGet1000Coins = new CouponKind(24, "First 5 clickers get 1000 coins");
        public static readonly CouponKind BreastCancerAwarenessType1 = new CouponKind(80, "Breast Cancer Awareness Type 1");
        public static readonly CouponKind BreastCancerAwarenessType2 = new CouponKind(81, "Breast Cancer Awareness Type 2");
        public static readonly CouponKind BreastCancerAwarenessType3 = new CouponKind(82, "Breast Cancer Awareness Type 3");
        public static readonly CouponKind BreastCancerAwarenessType4 = new CouponKind(83, "Breast Cancer Awareness Type 4");
        public static readonly CouponKind BreastCancerAwarenessType5 = new CouponKind(84, "Breast Cancer Awareness Type 5");
        public static readonly CouponKind BreastCancerAwarenessType6 = new CouponKind(85, "Breast Cancer Awareness Type 6");

        public static readonly CouponKind PiggyBirthdayType1 = new CouponKind(86, "Piggy Birthday Type 1");
        public static readonly CouponKind PiggyBirthdayType2 = new CouponKind(87, "Piggy Birthday Type 2");
        public static readonly CouponKind PiggyBirthdayType3 = new CouponKind(88, "Piggy Birthday Type 3");
        public static readonly CouponKind PiggyBirthdayType4 = new CouponKind(89, "Piggy Birthday Type 4");
        public static readonly CouponKind PiggyBirthdayType5 = new CouponKind(90, "Piggy Birthday Type 5");
        public static readonly CouponKind PiggyBirthdayType6 = new CouponKind(91, "Piggy Birthday Type 6");

        public static readonly CouponKind GifrCardType7 = new CouponKind(92, "Type 7");
        public static readonly CouponKind GifrCardType8 = new CouponKind(93, "Type 8");

        public static readonly CouponKind GifrCardMGAP = new CouponKind(94, "MGAP card");

        /// <summary>
        /// Ordered from option 6 down to option 1, so index 0 holds id 70 and index 5 holds id 64.
        /// </summary>
        public static readonly CouponKind[] CardOptionIds = { GiftAfterPurchaseOption6, GiftAfterPurchaseOption5,  GiftAfterPurchaseOption4, 
                                                                GiftAfterPurchaseOption3, GiftAfterPurchaseOption2, GiftAfterPurchaseOption1
                                                            };

        /// <summary>
        /// Protected, so only this class and its subclasses create kinds; every instance, subclass
        /// ones included, registers itself and can then be found by id.
        /// </summary>
        protected CouponKind(int id, string name)
        {
            _id = id;
            Name = name;
            CouponKinds.Add(id, this);
        }

        public int Id { get { return _id; } }

        /// <summary>
        /// Settable, and the kinds are shared static instances, so a change is seen wherever that
        /// kind is used; equality ignores it.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Compares ids only; the public Equals reaches it only after its null and type checks.
        /// </summary>
        protected bool Equals(CouponKind other)
        {
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Reference comparison through object ==, since CouponKind defines no operator; it
            // returns early when a kind is compared with itself.
            if (this == obj)
            {
                return true;
            }
            // The exact runtime type must match, so a subclass instance never equals a base
            // instance, even with the same id.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((CouponKind)obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// TryGetValue leaves res null on a miss, and ?? turns that into Unsupported; for example,
        /// id 5 is not registered and yields Unsupported, while id 1 yields FreeCoins.
        /// </summary>
        public static CouponKind GetCouponKindById(int id)
        {
            CouponKind res;
            CouponKinds.TryGetValue(id, out res);
            return res ?? Unsupported;
        }

        public override string ToString()
        {
            // FreeCoins prints as "Free Coins (1)".
            return string.Format("{0} ({1})", Name, Id);
        }
    }

    #region Misc.RequestResponses

    public class GainAllCoinsRequest : AuthenticatedRequestBase
    {
        public readonly string cmd = "collect_all_coupons";
    }

    public class GainAllCoinsResponse
    {
        public double total_collected_rewards;
        public int collected_gifts_amount;
        public CollectedCoupon[] collected_coupons;
    }

    public class CollectedCoupon
    {
        public string token;
        public int status;
    }

    #endregion

    #region Gifts.RequestResponses

    public class GetUserMessagesRequest : AuthenticatedRequestBase
    {
        public readonly string cmd = "GET_USER_MESSAGES";
    }

    public class UpdateLastSeenMessageRequest : AuthenticatedRequestBase
    {
        public long last_message_id;
        public readonly string cmd = "UPDATE_LAST_MESSAGE_ID";
    }

    /// <summary>
    /// Abstract base that sets okResponseOnError to true for every gift request that derives from
    /// it.
    /// </summary>
    public abstract class GiftRequestBase : AuthenticatedRequestBase
    {
        public bool okResponseOnError = true;
    }

    public class CollectGiftRequest : GiftRequestBase
    {
        public string userId;
        public string sessionId;
        public string token;
    }

    public class UserStatsRequest : GiftRequestBase
    {
        public string userId;
        public string sessionId;
    }

    public class CouponLight
    {
        public long couponId;
        public string couponToken;
    }

    public class Coupon
    {
        public long couponId;
        public string couponToken;
        public int giftTypeId;
        public string giftTypeValue;
        public string senderSnId;
        /// <summary>
        /// Kept as an int here, while CollectedCouponInfo.isGiftBackAllowed is a bool, so values
        /// cannot be copied between the two shapes without conversion.
        /// </summary>
        public int isUserToUser;
        public int isGiftBackAllowed;
        public int status;
        public long createdTs;
        public long statusChangeTs; //status change time in mils
        public int createdDay; //created day in format YYYYDDD
        public string senderFirstName;
        public string senderLastName;
        public int errorCode;
        /// <summary>
        /// Defaults to New, the enum's first member, until it is set.
        /// </summary>
        public CouponState couponState;
        public double couponValue;
        public string senderName;
        public string couponSerialNo;
        /// <summary>
        /// Starts at 1 instead of the int default of 0, so a coupon never given a multiplier counts
        /// as one times its value.
        /// </summary>
        public int TotalMultiplier = 1;

        public long Id => couponId;

        /// <summary>
        /// The server lists a coupon past its time with one of the expired error codes.
        /// </summary>
        public bool IsExpired => ServerErrorRegistry.IsCouponExpired(errorCode);

        /// <summary>
        /// A plain cast, so a giftTypeId with no CouponType member passes through as an unnamed
        /// value instead of failing, unlike CouponKind.GetCouponKindById, which maps unknown ids to
        /// Unsupported.
        /// </summary>
        public CouponType GetCouponType()
        {
            return (CouponType)giftTypeId;
        }

        public enum CouponState
        {
            New,
            Collected
        }
    }

    public class CreateAndSendGiftRequest : CreateGiftRequestBase
    {
        /// <summary>
        /// Receivers for the send variant, held in one string; CreateGiftRequest has no such field.
        /// </summary>
        public string recieversCSL;
        public readonly string cmd = "createAndSendCoupon.do";
    }

    public class CreateGiftRequest : CreateGiftRequestBase
    {
        public readonly string cmd = "createCoupon.do";
    }

    /// <summary>
    /// Holds the fields shared by both create requests; the coupon type is a typed CouponType, and
    /// each subclass adds its own cmd.
    /// </summary>
    public abstract class CreateGiftRequestBase : AuthenticatedRequestBase
    {
        public string sessionId;
        public ClientType client_type_id;
        public string version;
        public string userSnId;
        public string userFirstName;
        public string userLastName;
        public CouponType couponTypeId;
        public bool isSharing;
    }

    public class CreateShareGiftRequest : AuthenticatedRequestBase
    {
        public ClientType client_type_id;
        public string version;
        public int p_event_type_id;
        public readonly string cmd = "create_event_coupon";
    }

    public class CreateShareGiftResponse
    {
        public string message;
        public CouponType coupon_type;
    }

    public class GainGiftRequest : AuthenticatedRequestBase
    {
        public string sessionId;
        public ClientType client_type_id;
        public string version;
        public string p_coupon_token;
        public readonly string cmd = "collect_coupon";
    }

    public class GainResponse
    {
        public double balance;
        public int tier_id;
        public double reward;
        public int spin_amount;
        public int game_gift_type;
        /// <summary>
        /// Nullable, like multiplier in CollectedCouponInfo, so a missing tier multiplier stays
        /// null instead of 0.
        /// </summary>
        public double? tier_multiplier;
    }

    public class GetAllGiftsRequest : AuthenticatedRequestBase
    {
        public bool allCoupons;
        public string sessionId;
        public string userSnId;
        public readonly string cmd = "getValidateUserCoupons.do";
    }

    public class GetHighscoresRequest : AuthenticatedRequestBase
    {
        /// <summary>
        /// Friend ids are sent as a single string, not an array.
        /// </summary>
        public string friend_ids;
        public readonly string cmd = "GET_HIGH_SCORES";
    }

    public class GetTodayReceiversRequest : AuthenticatedRequestBase
    {
        public string sessionId;
        public ClientType client_type_id;
        public string version;
        public string userSnId;
        public readonly string cmd = "getTodayRecievers.do";
    }

    public class UserHighscore
    {
        public double balance;
        public string first_name;
        /// <summary>
        /// A long here, while the level members of the other models, such as UserInfoDto, are int.
        /// </summary>
        public long level;
        public string last_name;
        public string sn_id;
    }

    #endregion
}
