/*
 * Authenticated request with a fixed cmd and a string couponId.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class RejectGiftRequest : AuthenticatedRequestBase
    {
        public readonly string cmd = "rejectCoupon.do";
        public string couponId;
    }
}
