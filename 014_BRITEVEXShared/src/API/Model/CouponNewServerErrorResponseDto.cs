/*
 * Error shape of the newer coupon server: an optional code and a message.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class CouponNewServerErrorResponseDto
    {
        public long? code;
        public string message;
    }
}
