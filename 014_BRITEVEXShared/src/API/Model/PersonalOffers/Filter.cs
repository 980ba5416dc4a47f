/*
 * One offer filter with min, max and equal values; FilterType parses offerFilterTypeId on every
 * read, passing FilterType.Custom as the fallback.
 */
using Evtero.Ext;


namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
    public class Filter
    {
        public string offerFilterTypeId { get;set; }

        public double minValue { get; set; }
        public double maxValue { get; set; }
        public string equalValue { get; set; }

        public FilterType FilterType
        {
            get
            {
                return offerFilterTypeId.ParseValuedEnum(FilterType.Custom);
            }
        }
        
    }
}
