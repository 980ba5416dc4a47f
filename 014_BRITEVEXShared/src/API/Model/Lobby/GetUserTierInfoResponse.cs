/*
 * Models for user_tier_info.do. The request carries session and device identifiers, and cmd is a
 * static const that is not serialized. The reply gives the current tier, an optional next tier and
 * the loyalty points. TierInfo lists one tier's point range and its TierBenefit entries.
 */
using System.Collections.Generic;

namespace BRITEVEX.Shared.API.Model.Lobby
{
    /// <summary>
    /// description: Get user tier info
    /// action: user_tier_info.do
    /// </summary>
    public class GetUserTierInfoRequest
    {
        public const string cmd = "user_tier_info.do";
        public string session_id;
        public string id_for_vendor;
        public string user_sn_id;
        public string user_id;
        public string mac_address;
    }
    public class GetUserTierInfoResponse
    {
        public int currentTierId { get; set; }
        /// <summary>
        /// Nullable, so an omitted or null next tier stays null rather than becoming tier 0.
        /// </summary>
        public int? nextTierId { get; set; }
        public int loyaltyPoints { get; set; }
    }

    public class TierInfo
    {
        public int tierId;
        public string tierName;
        public int requiredLoyaltyPoints;
        /// <summary>
        /// maximumLoyaltyPoints is a long while requiredLoyaltyPoints is an int, so the upper bound
        /// can exceed int range.
        /// </summary>
        public long maximumLoyaltyPoints;
        public List<TierBenefit> tierBenefits;
    }

    public class TierBenefit
    {
        public int benefitId;
        public int tierId;
        public bool active;
        public double realValue;
        public string value;
    }
}
