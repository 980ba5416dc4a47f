/*
 * Error shape of coupon replies: only an optional code is read.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class CouponServerErrorResponseDto<T>
    {
        public long? code;
    }
}
