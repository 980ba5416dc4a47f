/*
 * One personal offer as returned in initial data: coin amounts and cost, discount, image URLs,
 * device, platform and client ids, triggers, filters and transaction counts.
 */
using System.Collections.Generic;

namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
	public class UserOffer
	{
	    public long offerId;
        public double offerCoinsAmount;
        public double basicCoinsAmount;
        public int discountPercent;
        public double offerCoinsCost;
        public int controlGroupPercentage;
	    public string imageUrl;
        public string discountPercentImageUrl;
        public string coinsAmountImageUrl;
	    public int deviceID;
	    public int platformID;
	    public int clientTypeId;
	    public string mobileProductID;
	    /// <summary>
	    /// offerTriggersTypeId holds full Trigger objects, each with type, cooldown and value.
	    /// </summary>
	    public List<Trigger> offerTriggersTypeId;
        public List<Filter> filters;
        public int maxTransactionNumber;
        public int currentTransactionCount;
    }

}
