/*
 * Turns user facts into a list of numeric-string tags for push grouping. The result always holds a
 * social or standalone tag and a payer tag, then adds an optional bucket tag taken from the user
 * id, a payment-recency tag for payers, and a loyalty-tier tag. Tags are added in that order.
 */
using System.Collections.Generic;
using BRITEVEX.Shared.Loyalty;

namespace BRITEVEX.Shared.Notifications
{
    public static class NotificationTags
    {
        public const string FbUser = "31";
        public const string SaUser = "32";
        public const string Payer = "41";
        public const string NotPayer = "42";
        public const string PassedOneWeekSinceLastPayment = "51";
        public const string NotPassedOneWeekSinceLastPayment = "52";
        public const string RoyalDiamondSrStatus = "26";
        public const string DiamondSrStatus = "25";
        public const string PlatimunSrStatus = "24";
        public const string GoldSrStatus = "23";
        public const string SilverSrStatus = "22";
        public const string BronzeSrStatus = "21";
        public const string iOSPush1 = "71";
        public const string iOSPush2 = "72";
        public const string iOSPush3 = "73";
        public const string iOSPush4 = "74";

        public static IList<string> GetTags(bool isSocialNetwork, bool isPayer, bool isOneWeekSinceLastPayment, LoyaltyStatus loyaltyStatus, string userId)
        {
            var result = new List<string> { isSocialNetwork ? FbUser : SaUser, isPayer ? Payer : NotPayer };
            int iOSBucket;
            // The last two characters of the id pick one of four buckets of 25. Example: "12345"
            // ends in "45", and 45 is below 50, so the tag is "72". Ids shorter than two
            // characters or ending in non-digits get no bucket tag. An ending such as "-5" parses
            // as a negative number and lands in "71".
            if (!string.IsNullOrEmpty(userId) && userId.Length > 1 && int.TryParse(userId.Substring(userId.Length - 2), out iOSBucket))
                result.Add(iOSBucket < 25 ? iOSPush1 : iOSBucket < 50 ? iOSPush2 : iOSBucket < 75 ? iOSPush3 : iOSPush4);
            // Only payers get a recency tag.
            if(isPayer)
                result.Add(isOneWeekSinceLastPayment ? PassedOneWeekSinceLastPayment : NotPassedOneWeekSinceLastPayment);
            
            // A status not listed here adds no tier tag.
            switch (loyaltyStatus)
            {
                case LoyaltyStatus.Bronze:
                    result.Add(BronzeSrStatus);
                    break;
                case LoyaltyStatus.Silver:
                    result.Add(SilverSrStatus);
                    break;
                case LoyaltyStatus.Gold:
                    result.Add(GoldSrStatus);
                    break;
                case LoyaltyStatus.Platinum:
                    result.Add(PlatimunSrStatus);
                    break;
                case LoyaltyStatus.Diamond:
                    result.Add(DiamondSrStatus);
                    break;
                    case LoyaltyStatus.RoyalDiamond:
                    result.Add(RoyalDiamondSrStatus);
                    break;
            }
            return result;
        }
    }
}
