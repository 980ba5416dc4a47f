/*
 * Holds one promotion record as plain public fields, plus three groups of string constants for
 * matching its text values. TrsPromoType lists promotion kinds, TrsBenefitBoostType lists readable
 * labels that contain spaces and mixed case, and TrsSpMultiplierType lists multiplier kinds.
 * Matches against these values must use the exact spelling.
 */
namespace BRITEVEX.Shared.TrsPromo
{
    public class TrsPromotionModel
    {
        public int id;
        public string name;
        public string type;
        public string description;
        public long startTime;
        public long endTime;
        public int statusBoostFactor;
        public float statusPointsPromotionMultiplier;
        public float rewardCreditsPromotionMultiplier;
    }

    public class TrsPromoType
    {
        public const string BENEFIT_BOOST = "BENEFIT_BOOST";
        public const string STATUS_BOOST = "STATUS_BOOST";

        public const string RC_MULTIPLIER = "RC_MULTIPLIER";
        public const string SP_MULTIPLIER = "SP_MULTIPLIER";
    }

    public class TrsBenefitBoostType
    {
        public const string COIN_PACKAGES = "Coin Packages";
        public const string FAN_PAGE_GIFTS = "Fan Page Gifts";
        public const string GIFT_COLLECTION = "Gift Collection";
        public const string FRIENDS_GIFTS = "Friend Gifts";
        public const string RATE_US_REWARD = "Rate us Reward";
        public const string HOUSE_DAILY_BONUS = "House Daily Bonus";
        public const string WELCOME_BONUS = "Welcome Bonus";
        public const string BONANZA_BONUS = "Bonanza Bonus";
    }

    public class TrsSpMultiplierType
    {
        public const string PURCHASE = "PURCHASE";
        /// <summary>
        /// The value is "LVLUP", not "LEVELUP", so compare against the constant rather than against
        /// its spelled-out name.
        /// </summary>
        public const string LEVELUP = "LVLUP";
        public const string PURCHASE_AND_LEVELUP = "PURCHASE_LVLUP";
    }
}
