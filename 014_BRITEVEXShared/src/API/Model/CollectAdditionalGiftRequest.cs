/*
 * Authenticated request with a fixed cmd and a caller-set coupon_type.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class CollectAdditionalGiftRequest : AuthenticatedRequestBase
    {
        public readonly string cmd = "COLLECT_ADDITIONAL_GIFT";
        public int coupon_type;
    }
}
